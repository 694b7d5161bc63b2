/*
 * Mirrors a FrameworkElement's ActualWidth and ActualHeight into an IActualSizeObserver through an
 * attached property. Setting the observer on an element subscribes to its SizeChanged event. Each
 * later size change then writes both values onto that observer.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class ActualSizeHelper
    {
        public static readonly DependencyProperty ActualSizeObserverProperty =
            DependencyProperty.RegisterAttached("ActualSizeObserver", typeof (IActualSizeObserver),
                typeof (ActualSizeHelper), new PropertyMetadata(null, ActualSizeObserverProperty_Changed));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IActualSizeObserver GetActualSizeObserver(DependencyObject obj)
        {
            return (IActualSizeObserver)obj.GetValue(ActualSizeObserverProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetActualSizeObserver(DependencyObject obj, IActualSizeObserver value)
        {
            obj.SetValue(ActualSizeObserverProperty, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ActualSizeObserverProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement el = d as FrameworkElement;
            // Reads the observer back through the getter instead of e.NewValue. A null observer,
            // as when the property is cleared, subscribes nothing.
            IActualSizeObserver observer = GetActualSizeObserver(d);

            if (observer == null)
                return;

            // The handler captures the observer read here. Values are first written when
            // SizeChanged fires, not when the property is attached.
            el.SizeChanged += (s, e1) =>
            {
                observer.ActualHeight = el.ActualHeight;
                observer.ActualWidth = el.ActualWidth;
            };
        }
    }
}
