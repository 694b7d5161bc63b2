/*
 * WPF user control code-behind whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace ZenreVex.Replayer
{
    public partial class HandHistoryDialogView : UserControl
    {
        public HandHistoryDialogView()
        {
            this.InitializeComponent();
        }
    }
}
