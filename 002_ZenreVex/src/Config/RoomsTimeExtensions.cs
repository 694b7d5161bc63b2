using System;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public static class RoomsTimeExtensions
    {
        /// <summary>
        /// The time of a room's hand history moved by the hours the user set for the room
        /// (ConfigRooms, CustomTimeZoneShiftHrs); unchanged when none is set.
        /// </summary>
        public static DateTime GetShifted(this DateTime dateTime, Rooms room)
        {
            int? shift = ConfigRooms.I.GetRoomOptions(room)?.CustomTimeZoneShiftHrs;
            return shift.HasValue ? dateTime.AddHours(shift.Value) : dateTime;
        }
    }
}
