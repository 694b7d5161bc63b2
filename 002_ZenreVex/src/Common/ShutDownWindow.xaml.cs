/*
 * Code-behind for a window that just loads its XAML-defined component.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public partial class ShutDownWindow : Window
    {
        public ShutDownWindow()
        {
            InitializeComponent();
        }
    }
}
