using System;

namespace ZenreVex.Layout
{
    /// <summary>
    /// The window the replayer lays its HUD stat panels out in; its handle is set while that window
    /// is open and null otherwise.
    /// </summary>
    public static class LayoutStatPanelsWindow
    {
        public static IntPtr? ReplayerHUDHwnd;
    }
}
