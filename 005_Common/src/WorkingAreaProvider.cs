/*
 * Finds the working area of the monitor that contains a screen point, or of the one under the
 * mouse, through the Win32 MonitorFromPoint and GetMonitorInfo calls. The point goes through
 * FromDpiPixelsToPixels before the native lookup, and the returned rcWork rectangle goes through
 * ToRect and InDpiPixels. An exception is thrown when no monitor handle is found.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public class WorkingAreaProvider
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point p, uint dwFlags);
        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        /// <summary>
        /// Field order must match the native structure, because GetMonitorInfo fills it by
        /// reference in declaration order.
        /// </summary>
        private struct MONITORINFO
        {
            public int cbSize;
            public WinApiHelper.RECT rcMonitor;
            public WinApiHelper.RECT rcWork;
            public uint dwFlags;
        }

        public static Rect GetMonitorAreaUnderMouse()
        {
            return GetMonitorArea(MousePositionProvider.GetMousePositionOnScreen());
        }

        public static Rect GetMonitorArea(System.Windows.Point point)
        {
            // A flags value of 0 makes MonitorFromPoint return zero for a point outside every
            // monitor, which the checks below rely on.
            IntPtr monitor = MonitorFromPoint(new System.Drawing.Point((int) point.X.FromDpiPixelsToPixels(), (int) point.Y.FromDpiPixelsToPixels()), 0);
            if (monitor == IntPtr.Zero)
            {
                //if mouse is on edge of screen, then it does not find a monitor,
                // so we need to try something else)
                monitor = MonitorFromPoint(new System.Drawing.Point(1, 1), 0);
            }

            // This throws only when the fixed point (1, 1) also lies on no monitor.
            if (monitor == IntPtr.Zero)
                throw new InvalidOperationException($"hMonitor is zero.Error code = {WinApiHelper.GetLastError()}");

            MONITORINFO info = new MONITORINFO();
            // GetMonitorInfo reads cbSize to know which structure it fills, so it must be set
            // before the call.
            info.cbSize = Marshal.SizeOf(info);
            GetMonitorInfo(monitor, ref info);
            return info.rcWork.ToRect().InDpiPixels();
        }
    }
}
