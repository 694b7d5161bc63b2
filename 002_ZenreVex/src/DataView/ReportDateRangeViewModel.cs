using System;
using System.Windows.Input;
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
        /// Applies the range given as the parameter (a period button of ReportDateRangeView).
        /// </summary>
        public ICommand ApplyCommand => new RelayCommand<ReportDateRange>(Apply);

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
