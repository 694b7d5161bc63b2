using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The date range chooser of a report or of the sessions window: holds the chosen range and
    /// tells its owner when the user applies another one.
    /// </summary>
    public class ReportDateRangeViewModel : ViewModelBase<ReportDateRange>
    {
        public event Action<ReportDateRange> DateRangeChanged;

        public ReportDateRangeViewModel(ReportDateRange dateRange) : base(dateRange)
        {
        }

        /// <summary>
        /// Makes the given range the chosen one and tells the owner, unless it is the range
        /// already chosen.
        /// </summary>
        public void Apply(ReportDateRange dateRange)
        {
            if (Model != null && Model.Equals(dateRange))
                return;

            SetModel(dateRange);
            DateRangeChanged?.Invoke(dateRange);
        }
    }
}
