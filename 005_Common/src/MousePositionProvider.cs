/*
 * Reads the cursor position in device pixels from user32 and divides it by the shared DPI factor
 * from DpiExtensions.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        /// <summary>
        /// Sequential layout matches the native POINT of two 32-bit integers that the call fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// The cursor position on screen in DPI-independent units.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out var point);
            return new Point(point.X.FromPixelsToDpiPixels(), point.Y.FromPixelsToDpiPixels());
        }
    }
}
