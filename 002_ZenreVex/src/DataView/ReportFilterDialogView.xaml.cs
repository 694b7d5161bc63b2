using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for ReportFilterDialogView.xaml
    /// </summary>
    public partial class ReportFilterDialogView : UserControl
    {
        /// <summary>
        /// Builds the controls declared in the paired XAML.
        /// </summary>
        public ReportFilterDialogView()
        {
            InitializeComponent();
        }
    }
}
