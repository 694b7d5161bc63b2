/*
 * Code-behind for the indicator user control; its constructor only loads the markup that defines
 * the control's visuals.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Interaction logic for ActionHelperIndicatorView.xaml
    /// </summary>
    public partial class ActionHelperIndicatorView : UserControl
    {
        public ActionHelperIndicatorView()
        {
            InitializeComponent();
        }
	}
}
