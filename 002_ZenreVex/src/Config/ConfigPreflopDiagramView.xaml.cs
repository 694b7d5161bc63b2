/*
 * Code-behind for a XAML user control whose constructor only loads its markup.
 */
using System.Windows.Controls;
namespace ZenreVex.Config
{
    public partial class ConfigPreflopDiagramView : UserControl
    {
        public ConfigPreflopDiagramView()
        {
            InitializeComponent();
        }
    }
}
