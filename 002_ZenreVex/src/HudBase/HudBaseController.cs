/*
 * Shows a WPF view in a layered popup window owned by a table window and sized to its client area,
 * then hooks window events for that table's thread. `_hooks` maps each watched table handle to its
 * hook handle. It is filled by `ShowHudBaseOnWindow` through `Watch` and emptied when the table is
 * destroyed. The callback turns a destroy event into `WindowClosed` and a location change into
 * `WindowMoved` followed by `WindowSizeChanged`.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Common;

namespace HudBase
{
    /// <summary>
    /// Shows HUD views in frameless windows owned by poker table windows, and tells when a table
    /// window moves, changes size or closes.
    /// </summary>
    public class HudBaseController
    {
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_EX_LAYERED = 0x00080000;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        /// <summary>
        /// Added only when activate is false, so clicks on the HUD leave the table window active.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const uint EVENT_OBJECT_DESTROY = 0x8001;
        private const uint EVENT_OBJECT_LOCATIONCHANGE = 0x800B;
        private const uint WINEVENT_OUTOFCONTEXT = 0;
        private const int OBJID_WINDOW = 0;

        /// <summary>
        /// Matches the signature Windows calls for each hooked event; `_onWinEvent` is the one
        /// instance handed to every hook.
        /// </summary>
        private delegate void WinEventDelegate(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventDelegate callback, uint process, uint thread, uint flags);

        [DllImport("user32.dll")]
        private static extern bool UnhookWinEvent(IntPtr hook);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        private readonly Dictionary<IntPtr, IntPtr> _hooks = new Dictionary<IntPtr, IntPtr>();
        // Kept alive while hooks use it.
        private readonly WinEventDelegate _onWinEvent;

        public event Action<IntPtr> WindowSizeChanged;
        public event Action<IntPtr> WindowMoved;
        public event Action<IntPtr> WindowClosed;

        public HudBaseController()
        {
            _onWinEvent = OnWinEvent;
        }

        /// <summary>
        /// Puts the view in a frameless window over the table's client area, widened by the gaps
        /// (in pixels), and starts watching the table window.
        /// </summary>
        public HwndSource ShowHudBaseOnWindow(IntPtr tableHwnd, FrameworkElement view, double gapX, double gapY, bool activate)
        {
            var area = WinApiHelper.GetClientArea(tableHwnd);
            if (area == null)
                return null;

            // Example: a client area at X 100 with width 800 after DPI conversion and gapX 10
            // gives PositionX 90 and Width 820, overhanging 10 pixels on each side.
            var parameters = new HwndSourceParameters("HudBase")
            {
                ParentWindow = tableHwnd,
                WindowStyle = WS_POPUP | WS_VISIBLE,
                ExtendedWindowStyle = WS_EX_LAYERED | WS_EX_TOOLWINDOW | (activate ? 0 : WS_EX_NOACTIVATE),
                UsesPerPixelOpacity = true,
                PositionX = (int)(area.Value.X.FromDpiPixelsToPixels() - gapX),
                PositionY = (int)(area.Value.Y.FromDpiPixelsToPixels() - gapY),
                Width = (int)(area.Value.Width.FromDpiPixelsToPixels() + 2 * gapX),
                Height = (int)(area.Value.Height.FromDpiPixelsToPixels() + 2 * gapY)
            };
            var source = new HwndSource(parameters) { RootVisual = view };
            // Watching starts only once a window was made; a table without a client area gets
            // neither view nor hook.
            Watch(tableHwnd);
            return source;
        }

        private void Watch(IntPtr tableHwnd)
        {
            lock (_hooks)
            {
                // Each table gets one hook, however many views are shown on it.
                if (_hooks.ContainsKey(tableHwnd))
                    return;
                // The hook is limited to the table's process and thread, so other programs'
                // windows raise no callbacks.
                var thread = GetWindowThreadProcessId(tableHwnd, out var process);
                // The range from destroy to location change also reports the events between them;
                // `OnWinEvent` ignores those.
                _hooks[tableHwnd] = SetWinEventHook(EVENT_OBJECT_DESTROY, EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero,
                    _onWinEvent, process, thread, WINEVENT_OUTOFCONTEXT);
            }
        }

        private void OnWinEvent(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time)
        {
            // The hook reports objects of any window on that thread; only the window object itself
            // of a watched table goes on.
            if (idObject != OBJID_WINDOW || !_hooks.ContainsKey(hwnd))
                return;

            if (eventType == EVENT_OBJECT_DESTROY)
            {
                lock (_hooks)
                {
                    // Once removed, later events for a reused handle fail the check above until it
                    // is watched again.
                    UnhookWinEvent(_hooks[hwnd]);
                    _hooks.Remove(hwnd);
                }
                WindowClosed?.Invoke(hwnd);
            }
            else if (eventType == EVENT_OBJECT_LOCATIONCHANGE)
            {
                // Any location change raises both events, so subscribers cannot tell a move from a
                // resize.
                WindowMoved?.Invoke(hwnd);
                WindowSizeChanged?.Invoke(hwnd);
            }
        }
    }
}
