/*
 * Forwards focus and left-button presses on list items to observer objects set as attached
 * properties, passing the item's DataContext. Setting an observer subscribes a static handler to
 * the element's event, and setting it to null unsubscribes it. At event time the handler reads the
 * observer back from the element, so the object that receives the call is always the current one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
	public class ListBoxItemHelper
	{
		public static readonly DependencyProperty ItemFocusedObserverProperty =
			DependencyProperty.RegisterAttached("ItemFocusedObserver", typeof(IItemFocusedObserver), typeof(ListBoxItemHelper),
				new PropertyMetadata(null, OnItemFocusedObserverChanged));

		/// <summary>
		/// One handler is kept whatever the number of changes, and none while the observer is null.
		/// </summary>
		private static void OnItemFocusedObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = (FrameworkElement)d;
			// Removing the handler before adding it stops a second assignment from subscribing it
			// twice.
			el.GotFocus -= OnItemGotFocus;
			if (e.NewValue != null)
				el.GotFocus += OnItemGotFocus;
		}

		private static void OnItemGotFocus(object sender, RoutedEventArgs e)
		{
			var el = (FrameworkElement)sender;
			// GotFocus bubbles, so focus landing on any child of the element also reports the
			// element's own DataContext.
			GetItemFocusedObserver(el).OnItemFocused(el.DataContext);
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
			// Removing the handler before adding it keeps a single subscription when one observer
			// replaces another.
			el.PreviewMouseLeftButtonDown -= OnItemPreviewMouseLeftButtonDown;
			if (e.NewValue != null)
				el.PreviewMouseLeftButtonDown += OnItemPreviewMouseLeftButtonDown;
		}

		private static void OnItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var el = (FrameworkElement)sender;
			// PreviewMouseLeftButtonDown tunnels, so the observer hears about the press before the
			// element or its children handle it, even if they later mark it handled.
			GetMouseClickOnItemObserver(el).OnMouseClickOnItem(el.DataContext);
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
