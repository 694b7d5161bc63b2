using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Wraps a view model in an OK/Cancel dialog: OK takes the edited model as the result.
    /// </summary>
    public class OkCancelDialogViewModel<T> : ObservableObject, IDialogViewModel<T>
    {
        public OkCancelDialogViewModel(ViewModelBase<T> content)
        {
            Content = content;
        }

        public event Action DialogSuccess;
        public event Action DialogCanceled;

        public ViewModelBase<T> Content { get; }

        public T DialogResult { get; private set; }

        public ICommand OkCommand => new RelayCommand(() =>
        {
            DialogResult = Content.GetModel();
            DialogSuccess?.Invoke();
        });

        public ICommand CancelCommand => new RelayCommand(() => DialogCanceled?.Invoke());
    }
}
