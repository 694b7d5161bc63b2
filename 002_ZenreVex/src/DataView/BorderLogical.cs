using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Logical whose element is a Border around its (single) child. Colours are colour strings;
	/// null leaves the border without that brush. An update repaints the same Border.
	/// </summary>
	public class BorderLogical : FrameworkElementLogical
	{
		public BorderLogical()
		{
		}

		/// <summary>
		/// A null child gives an empty border.
		/// </summary>
		public BorderLogical(FrameworkElementLogical child)
		{
			AddLogicalChild(child);
		}

		public string Background { get; set; }

		public string BorderBrush { get; set; }

		public Thickness BorderThickness { get; set; }

		public override FrameworkElement GetRootView()
		{
			return SetProperties(Apply(new Border()));
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return rootView is Border border ? Apply(border) : base.UpdateRootView(rootView);
		}

		private Border Apply(Border border)
		{
			border.Background = Background.ToBrush();
			border.BorderBrush = BorderBrush.ToBrush();
			border.BorderThickness = BorderThickness;
			return border;
		}
	}
}
