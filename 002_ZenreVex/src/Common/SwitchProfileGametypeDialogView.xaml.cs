/*
 * Loads the view's XAML content, then limits its height to 800 device-independent pixels.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class SwitchProfileGametypeDialogView : UserControl
    {
        public SwitchProfileGametypeDialogView()
        {
            this.InitializeComponent();
            this.MaxHeight = 800;
        }
    }
}
