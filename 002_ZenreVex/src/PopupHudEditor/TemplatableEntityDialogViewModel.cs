using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The dialog applying a font, background or border to the selection: either the own value
    /// edited in the dialog or one of the saved templates. The observer applies it.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject
        where T : class
        where TViewModel : ViewModelBase<T>
    {
        private readonly ITemplatedEntityDialogObserver<T> observer;
        private TViewModel customValue;

        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> observer, TViewModel customValue)
        {
            this.observer = observer;
            CustomValue = customValue;
            ApplyCustomEntityCommand = new RelayCommand(() => this.observer.OnApplyCustomEntityExecute(CustomValue.GetModel()));
            ApplyTemplateCommand = new RelayCommand<Template<T>>(x => this.observer.OnApplyTemplateExecute(x), x => x != null);
        }

        public TViewModel CustomValue
        {
            get { return customValue; }
            set
            {
                customValue = value;
                RaisePropertyChanged(nameof(CustomValue));
            }
        }

        /// <summary>
        /// The saved templates of this kind.
        /// </summary>
        public List<Template<T>> Templates => Workflow.Get<Repository<Template<T>>>()?.ListObjects ?? new List<Template<T>>();

        public RelayCommand ApplyCustomEntityCommand { get; }

        public RelayCommand<Template<T>> ApplyTemplateCommand { get; }
    }
}
