/*
 * Code-behind for a user control whose constructor only loads its XAML content.
 */
using ZenreVex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public partial class HandViewAutoReplayButton : System.Windows.Controls.UserControl
	{
		public HandViewAutoReplayButton()
		{
			InitializeComponent();
		}
	}
}
