/*
 * Gives elements that draw their own items a delayed hover event. While enabled, each mouse move
 * asks the element which drawn item is under the pointer. When that item changes, any running
 * timer is stopped and, for a non-null item, a new one-shot DispatcherTimer starts. When the timer
 * ticks and the pointer is still on that item, the element's combined hover handlers run. The
 * hovered item, the timer and the handlers are kept in private attached properties per element,
 * and leaving the element clears the hover state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// An element that draws several items itself (no child elements) and can tell which item is
    /// at a point.
    /// </summary>
    public interface IDrawnElementsHitTester
    {
        /// <summary>
        /// The item drawn at the point (in the element's coordinates), or null. The same item
        /// gives the same object each time.
        /// </summary>
        object GetHitedDrawnElement(Point point);
    }

    /// <summary>
    /// Carries the drawn item under the pointer to the hover handlers; the item is whatever the
    /// element's hit tester returned.
    /// </summary>
    public class DrawnElementEventArgs : EventArgs
    {
        public object DrawnElement;

        public DrawnElementEventArgs(object drawnElement)
        {
            DrawnElement = drawnElement;
        }
    }

    /// <summary>
    /// Attached behaviour for IDrawnElementsHitTester elements: raises the hover handlers once the
    /// pointer has rested on one drawn item for HoverDelayMs.
    /// </summary>
    public static class DrawnElementMouseEvents
    {
        /// <summary>
        /// Moves on the same item do not restart the timer, so a handler runs about this long after
        /// the pointer first reached the item.
        /// </summary>
        public const int HoverDelayMs = 100;

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// All handlers of one element are combined into a single delegate stored on that element.
        /// </summary>
        private static readonly DependencyProperty HoverHandlersProperty = DependencyProperty.RegisterAttached(
            "HoverHandlers", typeof(EventHandler<DrawnElementEventArgs>), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

        private static readonly DependencyProperty HoveredElementProperty = DependencyProperty.RegisterAttached(
            "HoveredElement", typeof(object), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static void AddMouseHoverDrawnElementHandler(DependencyObject obj, EventHandler<DrawnElementEventArgs> handler)
        {
            // Delegate addition accepts a null left side, so the first handler works when nothing
            // is stored yet.
            obj.SetValue(HoverHandlersProperty, (EventHandler<DrawnElementEventArgs>)obj.GetValue(HoverHandlersProperty) + handler);
        }

        public static void RemoveMouseHoverDrawnElementHandler(DependencyObject obj, EventHandler<DrawnElementEventArgs> handler)
        {
            // Removing the last handler leaves null, which the tick handles with a null check.
            obj.SetValue(HoverHandlersProperty, (EventHandler<DrawnElementEventArgs>)obj.GetValue(HoverHandlersProperty) - handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            // The handlers are removed before they are added, so enabling twice does not double
            // the events.
            element.MouseMove -= OnMouseMove;
            element.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                element.MouseMove += OnMouseMove;
                element.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            object hited = (element as IDrawnElementsHitTester)?.GetHitedDrawnElement(e.GetPosition(element));
            // Moves within the same item, or across empty space, change nothing and keep any
            // running timer.
            if (Equals(hited, element.GetValue(HoveredElementProperty)))
                return;

            element.SetValue(HoveredElementProperty, hited);
            // The timer of the previous item is stopped, so only the newest item can fire.
            StopTimer(element);
            // Empty space only clears the hover; it starts no timer.
            if (hited == null)
                return;

            // A DispatcherTimer ticks on the UI thread, so the handlers can touch the element
            // directly.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(HoverDelayMs) };
            timer.Tick += (s, args) =>
            {
                // The timer is stopped on its first tick, so each hovered item fires at most once
                // until the pointer moves to another item.
                StopTimer(element);
                // The pointer moved to another item (or left) while the timer ran.
                if (!ReferenceEquals(hited, element.GetValue(HoveredElementProperty)))
                    return;
                ((EventHandler<DrawnElementEventArgs>)element.GetValue(HoverHandlersProperty))?.Invoke(element, new DrawnElementEventArgs(hited));
            };
            element.SetValue(TimerProperty, timer);
            timer.Start();
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            StopTimer(element);
            // Clearing the hovered item means that re-entering onto the same item starts a fresh
            // delay.
            element.SetValue(HoveredElementProperty, null);
        }

        private static void StopTimer(UIElement element)
        {
            ((DispatcherTimer)element.GetValue(TimerProperty))?.Stop();
            // The property is cleared as well, so a stopped timer is never stopped again or kept
            // alive by the element.
            element.SetValue(TimerProperty, null);
        }
    }
}
