using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// The game types' settings page: each game type's profiles and regular-player statistics.
    /// </summary>
    public partial class ConfigGameTypesView : UserControl
    {
        public ConfigGameTypesView()
        {
            InitializeComponent();
        }
    }
}
