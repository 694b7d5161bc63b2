/*
 * Code-behind for a WPF user control; its constructor only loads the component defined in the
 * matching XAML.
 */
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for ReportHandDataFilterGeneralView.xaml
    /// </summary>
    public partial class ReportHandDataFilterGeneralView : UserControl
    {
        public ReportHandDataFilterGeneralView()
        {
            InitializeComponent();
        }
    }
}
