using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for ReportsHeaderView.xaml
    /// </summary>
    public partial class ReportsHeaderView : UserControl
    {
        /// <summary>
        /// Builds the controls declared in the paired XAML.
        /// </summary>
        public ReportsHeaderView()
        {
            InitializeComponent();
        }
    }
}
