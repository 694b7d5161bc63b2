using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The period buttons of the reports and sessions windows over a ReportDateRangeViewModel.
    /// </summary>
    public partial class ReportDateRangeView : UserControl
    {
        public ReportDateRangeView()
        {
            InitializeComponent();
        }
    }
}
