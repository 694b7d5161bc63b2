using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The text of the hand history pasted into the replayer's dialog; OK returns it as the
    /// dialog's result, Cancel returns nothing.
    /// </summary>
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        private string _handHistory;

        public event Action DialogSuccess;
        public event Action DialogCanceled;

        public string HandHistory
        {
            get => _handHistory;
            set
            {
                _handHistory = value;
                RaisePropertyChanged(nameof(HandHistory));
            }
        }

        public string DialogResult => HandHistory;

        public ICommand OkCommand => new RelayCommand(() => DialogSuccess?.Invoke());

        public ICommand CancelCommand => new RelayCommand(() => DialogCanceled?.Invoke());
    }
}
