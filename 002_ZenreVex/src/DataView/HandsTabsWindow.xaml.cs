using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for HandsTabsWindow.xaml
    /// </summary>
    public partial class HandsTabsWindow : MaterialWindow
    {
        public HandsTabsWindow()
        {
            InitializeComponent();
        }
    }
}
