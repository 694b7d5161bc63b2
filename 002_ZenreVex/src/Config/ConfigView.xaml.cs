using System.Windows;
using System.Windows.Controls;
using Elicitation;

namespace ZenreVex.Config
{
	/// <summary>
	/// Логіка взаємодії для ConfigView.xaml
	/// </summary>
	public partial class ConfigView : UserControl
	{
		/// <summary>
		/// Builds the settings tabs defined in the markup.
		/// </summary>
		public ConfigView()
		{
			InitializeComponent();
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// Puts a tab before the fixed ones for each page: the page in a ConfigContainer with its
		/// reset command, shown by a view made from the view model for [AutoView] pages and
		/// otherwise by the template of its view model's type.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(e.NewValue is ConfigWindowViewModel viewModel))
				return;

			for (int i = 0; i < viewModel.Pages.Count; i++)
			{
				var page = viewModel.Pages[i];
				Tabs.Items.Insert(i, new TabItem
				{
					Header = page.Header,
					Content = new ConfigContainer
					{
						Content = AutoView.IsAutoView(page.ConfigType) ? AutoView.Create(page.ViewModel) : (object)page.ViewModel,
						ResetToDefaultCommand = page.ResetToDefaultCommand
					}
				});
			}
		}
	}
}
