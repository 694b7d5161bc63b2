/*
 * Code-behind for a XAML user control whose constructor only loads its markup.
 */
using System.Windows.Controls;

namespace ZenreVex.Config
{
    public partial class ConfigHudGeneralView : UserControl
    {
        public ConfigHudGeneralView()
        {
            InitializeComponent();
        }
    }
}
