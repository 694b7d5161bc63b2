using System.Windows.Controls;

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
		}
	}
}
