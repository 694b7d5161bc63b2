using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for EditorBorderDialogView.xaml
    /// </summary>
    public partial class EditorBorderDialogView : UserControl
    {
        /// <summary>
        /// C-tor
        /// </summary>
        public EditorBorderDialogView()
        {
            // Loads the markup; the dialog carries no logic of its own.
            this.InitializeComponent();
        }
    }
}
