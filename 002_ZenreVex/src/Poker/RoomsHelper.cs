using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The list of rooms and the lookup of a room by its abbreviation (the prefix of converted
    /// table names, e.g. "GG" in "GG_Table 12").
    /// </summary>
    public static class RoomsHelper
    {
        /// <summary>
        /// Every room, Unrecognized included, without the "every room" value Rooms.All.
        /// </summary>
        public static readonly IReadOnlyList<Rooms> AllRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>()
            .Where(x => x != Rooms.All).Distinct().ToList();

        public static int RoomsCount => AllRooms.Count;

        private static readonly Dictionary<string, Rooms> RoomsByAbbreviation = AllRooms
            .GroupBy(x => x.ToAbbreviation())
            .Where(g => g.Key != null)
            .ToDictionary(g => g.Key, g => g.First());

        /// <summary>
        /// Case-sensitive: "GG" is a room's abbreviation, "gg" is not.
        /// </summary>
        public static bool IsRoomAbbreviation(string abbreviation)
        {
            return abbreviation != null && RoomsByAbbreviation.ContainsKey(abbreviation);
        }

        /// <summary>
        /// Throws ArgumentException for an unknown abbreviation.
        /// </summary>
        public static Rooms RoomFromAbbreviation(string abbreviation)
        {
            if (abbreviation == null || !RoomsByAbbreviation.TryGetValue(abbreviation, out var room))
                throw new ArgumentException($"No room has the abbreviation \"{abbreviation}\"");
            return room;
        }
    }
}
