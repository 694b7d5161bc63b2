/*
 * Adds two opt-in behaviours to WPF scrolling. With EnableScrollingToUpBinding set on a
 * ScrollViewer, every scroll writes whether the vertical offset is at the top into IsScrolledToUp,
 * and setting IsScrolledToUp to true from outside scrolls the viewer to the top. The static
 * dontscroll flag keeps the handler's own writes from triggering that scroll. With
 * UseHorizontalScrolling set on an element, Shift plus the mouse wheel moves the first
 * ScrollViewer found inside it left or right instead of vertically.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class ScrollViewerHelper
    {
        #region Dependency properies

        /// <summary>
        /// The callback casts the target to ScrollViewer, so enabling this on any other type throws
        /// InvalidCastException. Only the change to true subscribes the handler.
        /// </summary>
        public static readonly DependencyProperty EnableScrollingToUpBindingProperty = DependencyProperty.RegisterAttached(
            "EnableScrollingToUpBinding", 
            typeof(bool), 
            typeof(ScrollViewerHelper),
            new PropertyMetadata(false, EnableScrollingToUpBindingPropertyChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnableScrollingToUpBinding(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableScrollingToUpBindingProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnableScrollingToUpBinding(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableScrollingToUpBindingProperty, value);
        }

        /// <summary>
        /// Defaults to true, which matches a viewer that starts at the top. A false value never
        /// scrolls anything.
        /// </summary>
        public static readonly DependencyProperty IsScrolledToUpProperty = DependencyProperty.RegisterAttached(
            "IsScrolledToUp",
            typeof(bool),
            typeof(ScrollViewerHelper),
            new PropertyMetadata(true, IsScrolledToUpPropertyChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsScrolledToUp(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsScrolledToUpProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsScrolledToUp(DependencyObject obj, bool value)
        {
            obj.SetValue(IsScrolledToUpProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IsScrolledToUpPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // We have to do this because apparently the ScrollToTop triggers the scrolled changed
                // Which would break everything
                if (!dontscroll)
                    ((ScrollViewer)d).ScrollToTop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnableScrollingToUpBindingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((ScrollViewer)d).ScrollChanged += ScrollViewerScrollChanged;
            }
        }

        /// <summary>
        /// This flag is shared by every ScrollViewer that uses this helper. It is true only during
        /// one ScrollViewerScrollChanged call, and IsScrolledToUpPropertyChanged runs synchronously
        /// inside that call, where it must not scroll.
        /// </summary>
        private static bool dontscroll;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs args)
        {
            dontscroll = true;
            // The property callback fires only when the value flips. Steady scrolling below the
            // top writes false again and again without side effects.
            SetIsScrolledToUp((ScrollViewer)sender, ((ScrollViewer)sender).VerticalOffset.IsAlmostZero(0.00001));
            dontscroll = false;
        }

        public static readonly DependencyProperty UseHorizontalScrollingProperty =
            DependencyProperty.RegisterAttached("UseHorizontalScrolling", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(false, UserHorizontalScrollingChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UserHorizontalScrollingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Any FrameworkElement works, though the public setter only accepts ItemsControl. Setting
            // true adds one wheel handler; setting false removes it.
            var el = obj as FrameworkElement;
            // A target that is not a FrameworkElement fails here with ArgumentException rather
            // than later in the wheel handler.
            if (el == null)
                throw new ArgumentException("Element is not an FrameworkElement");

            // Removing before adding keeps at most one subscription per element. Removing a
            // handler that was never added does nothing.
            el.PreviewMouseWheel -= HorizontalScrollingPreviewMouseWheel;
            if ((bool)eventArgs.NewValue)
                el.PreviewMouseWheel += HorizontalScrollingPreviewMouseWheel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HorizontalScrollingPreviewMouseWheel(object sender, MouseWheelEventArgs args)
        {
                var el = (FrameworkElement)sender;
                // When no ScrollViewer is found, the event is left untouched and the default wheel
                // handling applies.
                var scrollViewer = el.FindChild<ScrollViewer>();

                if (scrollViewer == null)
                {
                    return;
                }

                // Check if the shift key is being pressed
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    // Scroll left or right dependent on sign
                    if (args.Delta >= 0)
                    {
                        scrollViewer.LineLeft();
                    }
                    else
                    {
                        scrollViewer.LineRight();
                    }

                    // Mark event as handled
                    args.Handled = true;
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetUseHorizontalScrolling(ItemsControl element, bool value)
        {
            element.SetValue(UseHorizontalScrollingProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetUseHorizontalScrolling(ItemsControl element)
        {
            return (bool)element.GetValue(UseHorizontalScrollingProperty);
        }

        #endregion
    }
}
