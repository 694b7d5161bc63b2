/*
 * Carries a dynamic new hand's game number, room, table window handle and side software, all set
 * through the constructor.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Event args for dynamic new hand event
    /// </summary>
    public class DynamicHandData
    {
        public SideSoftware SideSoftware { get; set; }
        public long GameNumber;
        public Rooms Room;
        /// <summary>
        /// Window handle of the table the hand was played at.
        /// </summary>
        public IntPtr TableHwnd;

        public DynamicHandData(long gameNumber, Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
        {
            GameNumber = gameNumber;
            Room = room;
            TableHwnd = tableHwnd;
            SideSoftware = sideSoftware;
        }
    }
}
