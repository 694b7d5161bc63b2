using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// The hands lately played at a table window, newest first.
    /// </summary>
    public interface IHandsOnTableProvider
    {
        IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
    }
}
