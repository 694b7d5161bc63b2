using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The running net won of a list of tournaments (TournamentsWinGraphReportViewModel).
    /// </summary>
    public partial class TournamentsWinGraphReportView : UserControl
    {
        public TournamentsWinGraphReportView()
        {
            InitializeComponent();
        }
    }
}
