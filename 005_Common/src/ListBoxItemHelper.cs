using System.Windows;
using System.Windows.Controls;

namespace Common
{
	public class ListBoxItemHelper
	{
		public static readonly DependencyProperty ItemFocusedObserverProperty =
			DependencyProperty.RegisterAttached("ItemFocusedObserver", typeof(IItemFocusedObserver), typeof(ListBoxItemHelper),
				new PropertyMetadata(null, OnItemFocusedObserverChanged));

		/// <summary>
		/// A handler is added on every change, including a change back to null, so setting the
		/// observer twice calls it twice per focus.
		/// </summary>
		private static void OnItemFocusedObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = (FrameworkElement)d;
			el.GotFocus += (s, e1) => {
				// The observer is read when the event fires, so it must not be null by then.
				GetItemFocusedObserver(el).OnItemFocused(el.DataContext);
			};
		}

		public static IItemFocusedObserver GetItemFocusedObserver(DependencyObject obj)
		{
			return (IItemFocusedObserver)obj.GetValue(ItemFocusedObserverProperty);
		}

		public static void SetItemFocusedObserver(DependencyObject obj, IItemFocusedObserver value)
		{
			obj.SetValue(ItemFocusedObserverProperty, value);
		}

		public static readonly DependencyProperty MouseClickOnItemObserverProperty =
			DependencyProperty.RegisterAttached("MouseClickOnItemObserver", typeof(IMouseClickOnItemObserver), typeof(ListBoxItemHelper),
				new PropertyMetadata(null, OnMouseClickOnItemObserverChanged));

		private static void OnMouseClickOnItemObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = (FrameworkElement)d;
			// The preview event fires before the item or its children handle the press, even if
			// they mark it handled.
			el.PreviewMouseLeftButtonDown += (s, e1) => {
				// The item's DataContext is passed on to the observer.
				GetMouseClickOnItemObserver(el).OnMouseClickOnItem(el.DataContext);
			};
		}

		public static IMouseClickOnItemObserver GetMouseClickOnItemObserver(DependencyObject obj)
		{
			return (IMouseClickOnItemObserver)obj.GetValue(MouseClickOnItemObserverProperty);
		}

		public static void SetMouseClickOnItemObserver(DependencyObject obj, IMouseClickOnItemObserver value)
		{
			obj.SetValue(MouseClickOnItemObserverProperty, value);
		}
	}
}
