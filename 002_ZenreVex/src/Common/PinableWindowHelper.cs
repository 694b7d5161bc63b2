using System;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Pinning of popup windows. A popup opened from a HUD or a stat closes when the mouse leaves
    /// it or another popup replaces it, unless it is pinned (IsPinned). The fluent To... methods
    /// choose what pins a window (a click, a right click, moving it) and what closes it (a left or
    /// right click). A click is a press and release of a button on the window itself (not on a
    /// control inside it that handles the press) without moving the mouse; a click that pins does
    /// not also close.
    /// </summary>
    public static class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached("IsPinned",
            typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        private static readonly DependencyProperty PinOnMouseClickProperty = RegisterFlag("PinOnMouseClick");
        private static readonly DependencyProperty PinOnRightClickProperty = RegisterFlag("PinOnRightClick");
        private static readonly DependencyProperty PinOnMovedProperty = RegisterFlag("PinOnMoved");
        private static readonly DependencyProperty CloseOnLeftClickProperty = RegisterFlag("CloseOnLeftClick");
        private static readonly DependencyProperty CloseOnRightClickProperty = RegisterFlag("CloseOnRightClick");
        private static readonly DependencyProperty HandlersAttachedProperty = RegisterFlag("HandlersAttached");

        /// <summary>
        /// Screen point of the last button press on the window, null when none is pending.
        /// </summary>
        private static readonly DependencyProperty PressPointProperty = DependencyProperty.RegisterAttached("PressPoint",
            typeof(Point?), typeof(PinableWindowHelper), new PropertyMetadata(null));

        private static DependencyProperty RegisterFlag(string name)
        {
            return DependencyProperty.RegisterAttached(name, typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));
        }

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }

        /// <summary>
        /// Pins a window that can be pinned by the user (one of the To...Pin... methods was
        /// applied), e.g. when the user starts typing a note in it. Null is ignored.
        /// </summary>
        public static void PinIfPinable(Window window)
        {
            if (window == null)
                return;

            if (GetFlag(window, PinOnMouseClickProperty) || GetFlag(window, PinOnRightClickProperty) || GetFlag(window, PinOnMovedProperty))
                SetIsPinned(window, true);
        }

        public static void CloseIfNotPinned(Window window)
        {
            if (window != null && !GetIsPinned(window))
                window.Close();
        }

        /// <summary>
        /// A click with either button pins the window; false turns this off again.
        /// </summary>
        public static T ToPinOnMouseClick<T>(this T window, bool value = true) where T : Window
        {
            return SetFlag(window, PinOnMouseClickProperty, value);
        }

        public static T ToPinOnRightClick<T>(this T window, bool value = true) where T : Window
        {
            return SetFlag(window, PinOnRightClickProperty, value);
        }

        /// <summary>
        /// Moving the window (MovingHelper) pins it; false turns this off again.
        /// </summary>
        public static T ToPinOnMoved<T>(this T window, bool value = true) where T : Window
        {
            return SetFlag(window, PinOnMovedProperty, value);
        }

        public static T ToCloseOnLeftClick<T>(this T window, bool value = true) where T : Window
        {
            return SetFlag(window, CloseOnLeftClickProperty, value);
        }

        public static T ToCloseOnRightClick<T>(this T window, bool value = true) where T : Window
        {
            return SetFlag(window, CloseOnRightClickProperty, value);
        }

        private static bool GetFlag(DependencyObject obj, DependencyProperty flag)
        {
            return (bool)obj.GetValue(flag);
        }

        private static T SetFlag<T>(T window, DependencyProperty flag, bool value) where T : Window
        {
            window.SetValue(flag, value);
            AttachHandlers(window);
            return window;
        }

        /// <summary>
        /// The handlers read the flags when the event comes, so they are attached once per window.
        /// </summary>
        private static void AttachHandlers(Window window)
        {
            if (GetFlag(window, HandlersAttachedProperty))
                return;

            window.SetValue(HandlersAttachedProperty, true);
            window.MouseDown += OnMouseDown;
            window.MouseUp += OnMouseUp;
            MovingHelper.AddMovedHandler(window, OnMoved);
        }

        private static void OnMoved(object sender, MovingHelper.MovedEventArgs e)
        {
            var window = (Window)sender;
            if (GetFlag(window, PinOnMovedProperty))
                SetIsPinned(window, true);
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var window = (Window)sender;
            window.SetValue(PressPointProperty, window.PointToScreen(e.GetPosition(window)));
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var window = (Window)sender;
            var pressPoint = (Point?)window.GetValue(PressPointProperty);
            window.ClearValue(PressPointProperty);
            if (pressPoint == null)
                return;

            // The window moves with the mouse while it is dragged, so the distance is measured on
            // the screen.
            Point releasePoint = window.PointToScreen(e.GetPosition(window));
            if (Math.Abs(releasePoint.X - pressPoint.Value.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(releasePoint.Y - pressPoint.Value.Y) >= SystemParameters.MinimumVerticalDragDistance)
                return;

            bool isRight = e.ChangedButton == MouseButton.Right;
            if (!isRight && e.ChangedButton != MouseButton.Left)
                return;

            if (!GetIsPinned(window) &&
                (GetFlag(window, PinOnMouseClickProperty) || (isRight && GetFlag(window, PinOnRightClickProperty))))
            {
                SetIsPinned(window, true);
                return;
            }

            if (isRight ? GetFlag(window, CloseOnRightClickProperty) : GetFlag(window, CloseOnLeftClickProperty))
                window.Close();
        }
    }
}
