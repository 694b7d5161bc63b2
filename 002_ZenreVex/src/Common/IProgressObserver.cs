using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A long operation's progress as a progress view shows it.
    /// </summary>
    public interface IProgressObserver
    {
        /// <summary>
        /// Raised whenever any of the values below changes.
        /// </summary>
        event Action ProgressChanged;

        bool IsWorking { get; }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        double ProgressPercents { get; }

        string CurrentOperationDescription { get; }

        /// <summary>
        /// The current step has no measurable progress (an indeterminate bar).
        /// </summary>
        bool PerformingProgresslessOperation { get; }
    }
}
