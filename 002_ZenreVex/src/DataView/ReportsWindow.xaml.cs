/*
 * Code-behind for the reports window, which only loads its XAML layout.
 */
using ZenreVex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public partial class ReportsWindow : MaterialDalronexDesign.MaterialWindow
	{
		public ReportsWindow()
		{
			InitializeComponent();
		}
	}
}
