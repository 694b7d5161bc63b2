/*
 * Raises a bubbling MouseHover routed event once the pointer has stayed over an element for
 * DelayMs milliseconds with no mouse press on it. Enable hooks MouseEnter and MouseLeave on the
 * element. MouseEnter records the element in static fields and starts a one-shot DispatcherTimer,
 * PreviewMouseDown marks a press during the wait, and Timer_Tick decides whether to raise the
 * event. The static fields are shared by all enabled elements, so only the most recently entered
 * element can get a hover.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class MouseHovering
    {
        /// <summary>
        /// Bubble routing lets ancestors handle MouseHover from enabled descendants. Handlers are
        /// attached and detached through AddMouseHoverHandler and RemoveMouseHoverHandler.
        /// </summary>
        public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent(
            "MouseHover", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (MouseHovering));

        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof (bool),
                typeof (bool), new UIPropertyMetadata(false, EnableChangedCallback));

        /// <summary>
        /// Wait before MouseHover, in milliseconds, read on each MouseEnter. It defaults to 100.
        /// </summary>
        public static readonly DependencyProperty DelayMsProperty =
            DependencyProperty.RegisterAttached("DelayMs", typeof (int),
                typeof (MouseHovering), new UIPropertyMetadata(100));


        /// <summary>
        /// Per-element flag set when a button goes down over the element during the wait, which
        /// cancels that hover. It is reset on the next enter or by the tick that consumes it.
        /// </summary>
        public static readonly DependencyProperty MousePressedUntilHoverEventProperty =
            DependencyProperty.RegisterAttached("MousePressedUntilHoverEvent", typeof (bool),
                typeof (MouseHovering), new PropertyMetadata(false));

        /// <summary>
        /// True from MouseEnter until MouseLeave. A tick that finds it false knows the pointer has
        /// left.
        /// </summary>
        private static bool mousePressedUntilHoverEvent = false;
        /// <summary>
        /// Element most recently entered. Ticks whose Tag is another element are stale and do
        /// nothing.
        /// </summary>
        private static UIElement mouseHoverElement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;

            // Targets that are not UIElements are ignored without error.
            if (uie == null)
                return;

            uie.AddHandler(MouseHoverEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;

            if (uie == null)
                return;

            uie.RemoveHandler(MouseHoverEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(DependencyObject obj)
        {
            return (int)obj.GetValue(DelayMsProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDelayMs(DependencyObject obj, int value)
        {
            obj.SetValue(DelayMsProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMousePressedUntilHoverEvent(DependencyObject obj)
        {
            return (bool)obj.GetValue(MousePressedUntilHoverEventProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMousePressedUntilHoverEvent(DependencyObject obj, bool value)
        {
            obj.SetValue(MousePressedUntilHoverEventProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnableChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reads the new value through GetEnable. Disabling unsubscribes both handlers, and
            // removing a delegate that was never added has no effect.
            if (GetEnable(d))
            {
                (d as UIElement).MouseEnter += MouseEnter;
                (d as UIElement).MouseLeave += MouseLeave;
            }
            else
            {
                (d as UIElement).MouseEnter -= MouseEnter;
                (d as UIElement).MouseLeave -= MouseLeave;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MouseEnter(object sender, MouseEventArgs e)
        {
            UIElement element = sender as UIElement;
            // Set before the null check, so it becomes true even when the sender is not a
            // UIElement.
            mousePressedUntilHoverEvent = true;

            if (element == null)
                return;

            mouseHoverElement = element;
            element.PreviewMouseDown += Element_PreviewMouseDown;
            // Clears any press recorded during an earlier hover of this element so it cannot
            // cancel this one.
            SetMousePressedUntilHoverEvent(mouseHoverElement, false);

            // One timer is created per enter and stopped in its first tick, and Tag carries the
            // element so the tick can detect a newer enter. Example: with DelayMs 100, entering A
            // and then B within 100 ms makes A's tick find mouseHoverElement equal to B and
            // return.
            new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 0, GetDelayMs(element)),
                System.Windows.Threading.DispatcherPriority.Send, Timer_Tick, Application.Current.Dispatcher)
                { Tag = element }.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses on the element still being hovered, while the pointer is inside it,
            // count. After recording one press the handler unsubscribes itself, so later presses
            // in the same wait go unseen.
            if (!object.Equals(sender, mouseHoverElement) || !mousePressedUntilHoverEvent)
                return;

            SetMousePressedUntilHoverEvent((UIElement) sender, true);
            mouseHoverElement.PreviewMouseDown -= Element_PreviewMouseDown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Timer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer t = sender as System.Windows.Threading.DispatcherTimer;
            // Stopping here makes each timer fire only once.
            t.Stop();

            if (!t.Tag.Equals(mouseHoverElement))
                return;

            if (mouseHoverElement == null)
                return;

            // The wait is over, so presses are no longer tracked for this hover.
            mouseHoverElement.PreviewMouseDown -= Element_PreviewMouseDown;

            if (!mousePressedUntilHoverEvent)
                return;

            // A press during the wait cancels this hover, and the flag is reset.
            if (GetMousePressedUntilHoverEvent(mouseHoverElement))
            {
                SetMousePressedUntilHoverEvent(mouseHoverElement, false);
                return;
            }

            // Raised on the hovered element itself, as its source, and bubbles up from there.
            mouseHoverElement.RaiseEvent(new RoutedEventArgs(MouseHoverEvent, mouseHoverElement));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing the flag makes any pending tick for this element return without raising.
            // mouseHoverElement is left unchanged.
            mousePressedUntilHoverEvent = false;
            sender.Cast<UIElement>().PreviewMouseDown -= Element_PreviewMouseDown;
        }
    }
}
