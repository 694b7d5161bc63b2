using System.Windows;

namespace Common
{
	public class MouseEventsHelper
	{
		public static readonly DependencyProperty MouseLeaveObserverProperty =
			DependencyProperty.RegisterAttached("MouseLeaveObserver", typeof(IMouseLeaveObserver), typeof(MouseEventsHelper),
				new PropertyMetadata(null, OnMouseLeaveObserverChanged));

		private static void OnMouseLeaveObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The handler is attached only on a change from null, so swapping one observer for
			// another does not add a second one. A later null value leaves the handler in place,
			// where it does nothing when the mouse leaves.
			if (e.OldValue == null && e.NewValue != null)
			{
				var el = (UIElement)d;
				el.MouseLeave += (s, e1) => {
					var observer = GetMouseLeaveObserver(el);
					if (observer != null)
						observer.OnMouseLeave();
				};
			}
		}

		public static IMouseLeaveObserver GetMouseLeaveObserver(DependencyObject obj)
		{
			return (IMouseLeaveObserver)obj.GetValue(MouseLeaveObserverProperty);
		}

		public static void SetMouseLeaveObserver(DependencyObject obj, IMouseLeaveObserver value)
		{
			obj.SetValue(MouseLeaveObserverProperty, value);
		}
	}
}
