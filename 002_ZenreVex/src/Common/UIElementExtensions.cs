/*
 * Wraps an element in a container and returns the new container: a dark-styled ScrollViewer, a
 * rounded ClippingBorder or a MaterialExpander. The element becomes the container's content or
 * child.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
	public static class UIElementExtensions
	{
		public static ScrollViewer PackedIntoDarkScrollViewer(this UIElement el, bool focusable = false)
		{
			// FindResource throws if no resource is named ScrollViewerDarkStyle. Only the vertical
			// scrollbar is set to Auto. The viewer takes no keyboard focus unless focusable is
			// true.
			return new ScrollViewer
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
				Style = (Style)Application.Current.FindResource("ScrollViewerDarkStyle"),
				Focusable = focusable,
				Content = el
			};
		}

		public static ClippingBorder PackIntoClippingBorder(this UIElement el, double cornerRadius = 3)
		{
			// The child is wrapped in a border with rounded corners of radius 5.
			return new ClippingBorder
			{
				Child = el,
				CornerRadius = new CornerRadius(5)
			};
		}

		public static MaterialExpander PackedIntoExpander(this UIElement el, string header = null)
		{
			// A null header leaves the expander's header empty. The arrow sits on the left, and
			// the arrow and text are white.
			return new MaterialExpander
			{
				Content = el,
				Header = header,
				ArrowDock = System.Windows.Controls.Dock.Left,
				ExpanderArrowBrush = Brushes.White,
				Foreground = Brushes.White
			};
		}
	}
}
