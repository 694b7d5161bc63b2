using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The running winnings of a list of hands (WinGraphReportViewModel).
    /// </summary>
    public partial class WinGraphReportView : UserControl
    {
        public WinGraphReportView()
        {
            InitializeComponent();
        }
    }
}
