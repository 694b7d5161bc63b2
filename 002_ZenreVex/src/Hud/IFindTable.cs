using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Finds the poker client's window of the table a hand was played at; IntPtr.Zero when none
    /// is open.
    /// </summary>
    public interface IFindTable
    {
        IntPtr FindTable(Hand hand);
    }
}
