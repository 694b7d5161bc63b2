using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Logical whose element is a TextBlock showing Text in FontOptions (when set). An update
	/// rewrites the text and font of the same TextBlock.
	/// </summary>
	public class TextBlockLogical : FrameworkElementLogical
	{
		public string Text { get; set; }

		public FontOptions FontOptions { get; set; }

		public override FrameworkElement GetRootView()
		{
			return SetProperties(Apply(new TextBlock()));
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return rootView is TextBlock textBlock ? Apply(textBlock) : base.UpdateRootView(rootView);
		}

		private TextBlock Apply(TextBlock textBlock)
		{
			textBlock.Text = Text;
			if (FontOptions != null)
				textBlock.WithFontOptions(FontOptions);
			return textBlock;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
