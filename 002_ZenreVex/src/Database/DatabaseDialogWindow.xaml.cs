/*
 * Code-behind for a MaterialWindow dialog whose constructor only loads its XAML-defined content.
 */
using ZenreVex.Common;
using MaterialDalronexDesign;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Database
{
	/// <summary>
	/// Логика взаимодействия для DatabaseDialogWindow.xaml
	/// </summary>
	public partial class DatabaseDialogWindow : MaterialWindow
	{
		public DatabaseDialogWindow()
		{
			InitializeComponent();
		}
	}
}
