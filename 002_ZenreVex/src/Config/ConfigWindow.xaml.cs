using System.Windows;
using MaterialDalronexDesign;

namespace ZenreVex.Config
{
	/// <summary>
	/// The settings window; OK saves every page and closes it, Cancel closes it unsaved.
	/// </summary>
	public partial class ConfigWindow : MaterialWindow
	{
		public ConfigWindow()
		{
			InitializeComponent();
			var viewModel = new ConfigWindowViewModel();
			viewModel.Saved += Close;
			DataContext = viewModel;
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
