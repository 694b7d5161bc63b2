/*
 * Exposes an IProgressObserver's state for binding. Each property reads the observer live, and
 * each ProgressChanged raises changes for all four so the view rereads them.
 */
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows an operation's progress: follows its observer and raises a change for each report.
    /// </summary>
    public class ProgressViewModel : ObservableObject
    {
        private readonly IProgressObserver _observer;

        public ProgressViewModel(IProgressObserver observer)
        {
            _observer = observer;
            // The handler is never removed, so the observer keeps this view model referenced while
            // it lives.
            _observer.ProgressChanged += () =>
            {
                RaisePropertyChanged(nameof(IsWorking));
                RaisePropertyChanged(nameof(ProgressPercents));
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(IsIndeterminate));
            };
        }

        public bool IsWorking => _observer.IsWorking;

        public double ProgressPercents => _observer.ProgressPercents;

        public string Description => _observer.CurrentOperationDescription;

        public bool IsIndeterminate => _observer.PerformingProgresslessOperation;
    }
}
