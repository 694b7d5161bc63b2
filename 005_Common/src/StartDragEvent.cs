using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    /// Raises DragInitiated on an element (Enabled set) when the left button, pressed on it, moves
    /// farther than the system's minimum drag distance; once per press. The element's own click
    /// handling is left alone, so a press without a move stays a click.
    /// </summary>
    public static class StartDragEvent
    {
        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent("DragInitiated",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StartDragEvent));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled",
            typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Where the left button went down on the element, or null when it is not pressed (or the
        /// drag was already reported).
        /// </summary>
        private static readonly DependencyProperty PressPointProperty = DependencyProperty.RegisterAttached("PressPoint",
            typeof(Point?), typeof(StartDragEvent), new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static void AddDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            (d as UIElement)?.AddHandler(DragInitiatedEvent, handler);
        }

        public static void RemoveDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            (d as UIElement)?.RemoveHandler(DragInitiatedEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement el))
                return;

            // Removing first keeps one set of handlers however often Enabled is set.
            el.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            el.PreviewMouseMove -= OnPreviewMouseMove;
            el.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            el.ClearValue(PressPointProperty);

            if ((bool)e.NewValue)
            {
                el.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                el.PreviewMouseMove += OnPreviewMouseMove;
                el.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            }
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var el = (UIElement)sender;
            el.SetValue(PressPointProperty, e.GetPosition(el));
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var el = (UIElement)sender;
            var pressPoint = (Point?)el.GetValue(PressPointProperty);
            if (pressPoint == null)
                return;

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                el.ClearValue(PressPointProperty);
                return;
            }

            Point position = e.GetPosition(el);
            if (Math.Abs(position.X - pressPoint.Value.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - pressPoint.Value.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            el.ClearValue(PressPointProperty);
            el.RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, el));
        }

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ClearValue(PressPointProperty);
        }
    }
}
