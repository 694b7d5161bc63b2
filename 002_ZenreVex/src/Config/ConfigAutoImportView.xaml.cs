using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// The automatic import's settings page: the watched hand-history folders.
    /// </summary>
    public partial class ConfigAutoImportView : UserControl
    {
        public ConfigAutoImportView()
        {
            InitializeComponent();
        }
    }
}
