using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Knows which table windows are fast-fold (Zoom, Snap, Speed) tables, whose table name changes
    /// with every hand; the title is read once per window with the room's title parser.
    /// </summary>
    public class ZoomTablesProvider
    {
        private readonly Dictionary<IntPtr, bool> _isZoomByHwnd = new Dictionary<IntPtr, bool>();

        public bool IsZoomTable(IntPtr tableHwnd, Rooms room)
        {
            lock (_isZoomByHwnd)
            {
                if (_isZoomByHwnd.TryGetValue(tableHwnd, out bool isZoom))
                    return isZoom;

                string title = WinApiHelper.GetWindowTitle(tableHwnd);
                if (string.IsNullOrWhiteSpace(title))
                    return false;

                try
                {
                    isZoom = TableTitleDataHelperFactory.GeTableTitleDataHelper(room).GetData(title).IsZoom;
                }
                catch (NotImplementedException)
                {
                    isZoom = false;
                }

                _isZoomByHwnd[tableHwnd] = isZoom;
                return isZoom;
            }
        }

        /// <summary>
        /// Forgets a closed window; its handle may be reused for another table.
        /// </summary>
        public void OnTableClosed(IntPtr tableHwnd)
        {
            lock (_isZoomByHwnd)
                _isZoomByHwnd.Remove(tableHwnd);
        }
    }
}
