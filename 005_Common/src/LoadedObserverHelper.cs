/*
 * Calls an ILoadedObserver when its element is loaded. The call happens at once if the element is
 * already loaded, and otherwise on the element's Loaded event.
 */
using System.Windows;

namespace Common
{
	public static class LoadedObserverHelper
	{
		public static readonly DependencyProperty ObserverProperty =
			DependencyProperty.RegisterAttached("Observer", typeof(ILoadedObserver), typeof(LoadedObserverHelper),
				new PropertyMetadata(null, OnObserverChanged));

		private static void OnObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				var el = (FrameworkElement)d;
				if (el.IsLoaded)
					GetObserver(el).OnLoaded();
				else
				{
					// Removing the handler before adding it keeps a single subscription when the
					// observer is set again before loading.
					el.Loaded -= OnElementLoaded;
					el.Loaded += OnElementLoaded;
				}
			}
		}

		private static void OnElementLoaded(object sender, RoutedEventArgs e)
		{
			// Setting the observer to null does not unsubscribe this handler, so it checks for
			// null here. It also stays attached after the first call, so it runs again on each
			// later Loaded event.
			var observer = GetObserver((DependencyObject)sender);
			if (observer != null)
				observer.OnLoaded();
		}

		public static ILoadedObserver GetObserver(DependencyObject obj)
		{
			return (ILoadedObserver)obj.GetValue(ObserverProperty);
		}

		public static void SetObserver(DependencyObject obj, ILoadedObserver value)
		{
			obj.SetValue(ObserverProperty, value);
		}
	}
}
