/*
 * Finds top-level windows by title, class or owning process through user32 enumeration, and reads
 * where a window's client area lies on screen. EnumWindows and EnumThreadWindows call a lambda
 * once per window; the lambda fills a captured local and returns false to stop early.
 * GetClientArea joins GetClientRect, which is relative to the window, with ClientToScreen, which
 * gives the client origin on screen. MoveWindow and GetLastError are exposed directly to callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Win32 window lookup and placement used for poker tables. Areas come back in DPI-independent
    /// units, as WPF uses them.
    /// </summary>
    public static class WinApiHelper
    {
        /// <summary>
        /// The sequential layout matches the Win32 RECT: four 32-bit ints in the order left, top,
        /// right, bottom, which GetClientRect fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public Rect ToRect()
            {
                // Right and Bottom are exclusive edges, so the width is Right - Left. For example,
                // Left 10 and Right 110 give a width of 100.
                return new Rect(Left, Top, Right - Left, Bottom - Top);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Return true to go on enumerating, or false to stop.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT point);

        /// <summary>
        /// SetLastError keeps the failure code for Marshal.GetLastWin32Error when this returns
        /// false.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

        public static string GetWindowTitle(IntPtr hWnd)
        {
            // The capacity is the length plus one for the terminating null that GetWindowText
            // writes. A window without a title gives an empty string.
            var text = new StringBuilder(GetWindowTextLength(hWnd) + 1);
            GetWindowText(hWnd, text, text.Capacity);
            return text.ToString();
        }

        private static string GetWindowClass(IntPtr hWnd)
        {
            // Window class names are at most 256 characters long, so this buffer holds any of
            // them.
            var text = new StringBuilder(256);
            GetClassName(hWnd, text, text.Capacity);
            return text.ToString();
        }

        /// <summary>
        /// The first top-level window whose title passes the check and, unless className is null,
        /// whose class is className; IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindTable(Func<string, bool> titleCheck, string className)
        {
            // EnumWindows returns only after its last callback, so found is set before it is read.
            var found = IntPtr.Zero;
            EnumWindows((hWnd, l) =>
            {
                // The class is compared first and exactly, including case, so titleCheck runs only
                // on windows of that class.
                if ((className == null || GetWindowClass(hWnd) == className) && titleCheck(GetWindowTitle(hWnd)))
                {
                    found = hWnd;
                    // Returning false stops the enumeration at the first match.
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// As FindTable, among visible windows only.
        /// </summary>
        /// <summary>
        /// As FindTable, among visible windows only.
        /// </summary>
        public static IntPtr FindTablePacific(Func<string, bool> titleCheck, string className)
        {
            var found = IntPtr.Zero;
            EnumWindows((hWnd, l) =>
            {
                if (IsWindowVisible(hWnd) && (className == null || GetWindowClass(hWnd) == className) && titleCheck(GetWindowTitle(hWnd)))
                {
                    found = hWnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }

        public static List<IntPtr> GetWindowsByProcess(string processName)
        {
            var windows = new List<IntPtr>();
            foreach (var process in Process.GetProcessesByName(processName))
            {
                foreach (ProcessThread thread in process.Threads)
                {
                    // Each thread's top-level windows are added, visible or not, with no filter by
                    // title or class.
                    EnumThreadWindows(thread.Id, (hWnd, l) =>
                    {
                        windows.Add(hWnd);
                        return true;
                    }, IntPtr.Zero);
                }
            }
            return windows;
        }

        /// <summary>
        /// The client area of the window on screen, or null when the window is gone.
        /// </summary>
        public static Rect? GetClientArea(IntPtr hWnd)
        {
            // GetClientRect fails for a closed handle. Its Left and Top are always zero, so Right
            // and Bottom give the size.
            if (!GetClientRect(hWnd, out var rect))
                return null;
            // A zeroed point converts to the client area's top-left corner in screen pixels.
            var topLeft = new POINT();
            if (!ClientToScreen(hWnd, ref topLeft))
                return null;
            return new Rect(topLeft.X, topLeft.Y, rect.Right - rect.Left, rect.Bottom - rect.Top).InDpiPixels();
        }
    }
}
