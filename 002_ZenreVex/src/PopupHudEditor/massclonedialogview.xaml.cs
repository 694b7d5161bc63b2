/*
 * Code-behind for the mass clone dialog view; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class MassCloneDialogView : UserControl
    {
        public MassCloneDialogView()
        {
            InitializeComponent();
        }
    }
}
