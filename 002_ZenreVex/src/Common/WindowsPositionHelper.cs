/*
 * Places windows on the monitor under the mouse. GetStartingPointBounds turns the working area and
 * the window size into a rectangle of allowed top-left corners. GetStartPointToFitScreen picks a
 * point in that rectangle from the mouse position, and the Window extensions apply the point once
 * the window has loaded. Each extension returns the window so that calls can be chained.
 */
#region Imports

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

#endregion

namespace ZenreVex.Common
{
    public static class WindowsPositionHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetStartingPointBounds(double wndWidth, double wndHeight, Rect workingArea)
        {
            // The width and height shrink by the window size but never drop below 1. For example,
            // area (0, 0, 1920, 1040) and an 800x600 window give (0, 0, 1120, 440); a window wider
            // than the area gives a bounds width of 1 at the area's left edge.
            return new Rect(
                workingArea.X,
                workingArea.Y,
                Math.Max(1, workingArea.Width - wndWidth),
                Math.Max(1, workingArea.Height - wndHeight));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetStartPointToFitScreen(double wndWidth, double wndHeight)
        {
            var monitorWorkingArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
            var mousePosition = MousePositionProvider.GetMousePositionOnScreen();

            var bounds = GetStartingPointBounds(wndWidth, wndHeight, monitorWorkingArea);
            return bounds.GetNearestPointTo(mousePosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetOpenToFitWorkingArea(this Window wnd)
        {
            // The work waits for Loaded because ActualWidth and ActualHeight are still 0 before
            // layout. Each call adds another handler.
            wnd.Loaded += (s, e) =>
            {
                var startingPoint = GetStartPointToFitScreen(wnd.ActualWidth, wnd.ActualHeight);
                wnd.Left = startingPoint.X;
                wnd.Top = startingPoint.Y;
            };
            return wnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetOpenToFitWorkingArea(this Window wnd, double dx, double dy)
        {
            wnd.Loaded += (s, e) =>
            {
                var monitorWorkingArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
                // Only the mouse point is shifted by dx and dy; the monitor is still chosen from
                // the unshifted mouse position.
                var mousePosition = MousePositionProvider.GetMousePositionOnScreen().Shift(dx,dy);

                var bounds = GetStartingPointBounds(wnd.ActualWidth, wnd.ActualHeight, monitorWorkingArea);
                var startingPoint = bounds.GetNearestPointTo(mousePosition);
                wnd.Left = startingPoint.X;
                wnd.Top = startingPoint.Y;
            };
            return wnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CanBeMoved(this Window wnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window ReduceHeightToFitWorkingArea(this Window wnd)
        {
            // This applies at once, not on Loaded, and uses the monitor under the mouse at the
            // time of the call.
            wnd.MaxHeight = PopupHeightHelper.GetPopupMaxHeight(WorkingAreaProvider.GetMonitorAreaUnderMouse().Height);
            return wnd;
        }
    }
}
