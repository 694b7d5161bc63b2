using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The user's settings per room: hero name, preferred seats and a time-zone shift for the
    /// room's hand histories.
    /// </summary>
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        private static ConfigRooms _i;

        [ProtoMember(1, OverwriteList = true)]
        public List<RoomOptions> Rooms = new List<RoomOptions>();

        public static ConfigRooms I => _i ?? (_i = new ConfigRooms().Load());

        public RoomOptions GetRoomOptions(Rooms room)
        {
            lock (Rooms)
                return Rooms.FirstOrDefault(x => x.Room == room);
        }

        /// <summary>
        /// The hero name the user set for the room; null when none is set.
        /// </summary>
        public string GetHeroname(Rooms room)
        {
            string heroname = GetRoomOptions(room)?.HeroName;
            return string.IsNullOrWhiteSpace(heroname) ? null : heroname;
        }
    }
}
