using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// The player chooser of the reports and sessions windows (PlayerDialogViewModel).
    /// </summary>
    public partial class PlayerDialogView : UserControl
    {
        public PlayerDialogView()
        {
            InitializeComponent();
        }
    }
}
