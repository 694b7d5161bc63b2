using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        public ConfigNotesView()
        {
            InitializeComponent();
        }
    }
}
