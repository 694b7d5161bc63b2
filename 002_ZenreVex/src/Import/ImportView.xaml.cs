/*
 * Code-behind for a user control that loads its XAML layout and toggles the import menu item's
 * submenu open or closed on each click.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
	/// <summary>
	/// Interaction logic for ImportView.xaml
	/// </summary>
	public partial class ImportView : UserControl
	{
		#region Constructor
		//============
		//Constructor
		//============

		public ImportView()
		{
			InitializeComponent();
		}
		#endregion


		#region Button Click
		
		private void ImportMenuItem_OnClick(object sender, RoutedEventArgs e)
		{
			// Inverting the current state lets a second click close the submenu that the first
			// click opened.
			ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
		} 
		#endregion
	}


}
