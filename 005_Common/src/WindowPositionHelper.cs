/*
 * Places WPF windows so they fit inside a monitor's working area, either once when a window loads
 * or each time it is resized. Every placement builds, with GetPossibleTopLeftCornerArea, the
 * rectangle of top-left corners at which the window stays inside the area, takes GetNearestPointTo
 * of a wanted point on it, and writes the result to Left and Top. Monitor areas come from
 * WorkingAreaProvider and the mouse position from MousePositionProvider. Two attached bool
 * properties switch these behaviours on from XAML, and the extension methods do the same from
 * code.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static class WindowPositionHelper
    {
        /// <summary>
        /// The callback does not read the new value, and it casts the target to Window, so the
        /// property can only be set on windows.
        /// </summary>
        public static readonly DependencyProperty
            OpenNearMouseToFitMonitorProperty = DependencyProperty.RegisterAttached("OpenNearMouseToFitMonitor",
                typeof(bool), typeof(WindowPositionHelper), new PropertyMetadata(false,
                    (a, b) =>
                    {
                        // The mouse is read when the property is set, not when the window loads,
                        // so the window opens near where the mouse was at that moment.
                        var mousePos = MousePositionProvider.GetMousePositionOnScreen();
                        SetOpenNearPointToFitArea((Window) a, WorkingAreaProvider.GetMonitorArea(mousePos), mousePos);
                    })
            );

        /// <summary>
        /// For a 1920x1080 area at (0,0) and an 800x600 window the corners span (0,0,1120,480); a
        /// window larger than the area gets a zero width or height, which pins that coordinate to
        /// the area's edge.
        /// </summary>
        public static Rect GetPossibleTopLeftCornerArea(Rect workingArea, double wndWidth, double wndHeight)
        {
            return new Rect(workingArea.X, workingArea.Y, Math.Max(0, workingArea.Width - wndWidth),
                Math.Max(0, workingArea.Height - wndHeight));
        }

        public static bool GetOpenNearMouseToFitMonitor(DependencyObject obj)
        {
            return (bool) obj.GetValue(OpenNearMouseToFitMonitorProperty);
        }

        public static void SetOpenNearMouseToFitMonitor(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenNearMouseToFitMonitorProperty, value);
        }

        public static readonly DependencyProperty
            AdjustPositionToFitMonitorProperty = DependencyProperty.RegisterAttached(
                "AdjustPositionToFitMonitor",
                typeof(bool), typeof(WindowPositionHelper), new PropertyMetadata(false, (a, b) =>
                {
                    Window wnd = (Window) a;

                    // The monitor is chosen by the window's current top-left corner, so a resized
                    // window is kept on the monitor it is already on.
                    wnd.SizeChanged += (s, e1) =>
                    {
                        // Size changes before the window has loaded are skipped.
                        if (!wnd.IsLoaded) return;
                        var pos = GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorArea(new Point(wnd.Left, wnd.Top)),
                                wnd.ActualWidth, wnd.ActualHeight).
                            GetNearestPointTo(new Point(wnd.Left, wnd.Top));
                        wnd.Left = pos.X;
                        wnd.Top = pos.Y;
                    };
                })
            );

        public static bool GetAdjustPositionToFitMonitor(DependencyObject obj)
        {
            return (bool) obj.GetValue(AdjustPositionToFitMonitorProperty);
        }

        public static void SetAdjustPositionToFitMonitor(DependencyObject obj, bool value)
        {
            obj.SetValue(AdjustPositionToFitMonitorProperty, value);
        }

        public static Window SetOpenNearPointToFitArea(this Window wnd, Rect areaToFit, Point pointToOpen)
        {
            // Placement waits for Loaded because ActualWidth and ActualHeight are needed; the area
            // and point are captured now, and the window is returned for chaining.
            wnd.Loaded += (s, e) =>
            {
                var point = GetPossibleTopLeftCornerArea(areaToFit, wnd.ActualWidth, wnd.ActualHeight).
                    GetNearestPointTo(pointToOpen);
                wnd.Left = point.X;
                wnd.Top = point.Y;
            };

            return wnd;
        }

        public static void MoveWindowToFitMonitor(Window wnd)
        {
            // This acts at once, uses the monitor under the mouse rather than the one holding the
            // window, and keeps the window as close as it can to its current position.
            var pos = GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight)
                .GetNearestPointTo(new Point(wnd.Left, wnd.Top));
            wnd.Left = pos.X;
            wnd.Top = pos.Y;
        }

        public static T SetOpenInCenterMouse<T>(this T wnd) where T : Window
        {
            var mousePos = MousePositionProvider.GetMousePositionOnScreen();
            wnd.Loaded += (s, e) =>
            {
                var activePoint = GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(),
                        wnd.ActualWidth, wnd.ActualHeight)
                    .GetNearestPointTo(mousePos.Shift(-wnd.ActualWidth / 2, -wnd.ActualHeight / 2));
                wnd.Left = activePoint.X;
                wnd.Top = activePoint.Y;
            };
            return wnd;
        }

        public static void MoveCenterToMouse(this Window wnd)
        {
            var mousePos = MousePositionProvider.GetMousePositionOnScreen();
            var activePoint = GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(),
                    wnd.ActualWidth, wnd.ActualHeight)
                .GetNearestPointTo(mousePos.Shift(-wnd.ActualWidth / 2, -wnd.ActualHeight / 2));
            wnd.Left = activePoint.X;
            wnd.Top = activePoint.Y;
        }

        public static Window SetToOpenNearMouseToFitMonitor(this Window wnd, double dx = 0, double dy = 0)
        {
            // dx and dy offset the target from the mouse; the monitor is still the one under the
            // mouse.
            var activePoint = MousePositionProvider.GetMousePositionOnScreen();
            Point point = new Point(activePoint.X + dx, activePoint.Y + dy);
            SetOpenNearPointToFitArea(wnd, WorkingAreaProvider.GetMonitorAreaUnderMouse(), point);

            return wnd;
        }
    }
}
