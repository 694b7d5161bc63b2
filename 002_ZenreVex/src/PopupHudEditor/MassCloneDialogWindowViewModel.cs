using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The OK/Cancel frame of the mass clone dialog around MassCloneDialogViewModel: OK is enabled
    /// only while the settings have no validation error, and returns them filled in.
    /// </summary>
    public class MassCloneDialogWindowViewModel : ObservableObject, IDialogViewModel<MassCloneDialogResult>
    {
        public MassCloneDialogWindowViewModel(List<int> filtersToClone, MassCloneDialogResult result)
        {
            Content = new MassCloneDialogViewModel(filtersToClone, result);
            OkCommand = new RelayCommand(Ok, () => string.IsNullOrEmpty(Content.Error));
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogSuccess;
        public event Action DialogCanceled;

        public MassCloneDialogViewModel Content { get; }

        public MassCloneDialogResult DialogResult { get; private set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        private void Ok()
        {
            if (!string.IsNullOrEmpty(Content.Error))
                return;
            DialogResult = Content.GetModel();
            DialogSuccess?.Invoke();
        }
    }
}
