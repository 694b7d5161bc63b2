using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// All notes on one player.
    /// </summary>
    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public List<Note> Notes = new List<Note>();

        /// <summary>
        /// The filters whose statistic has at least one note (the cells that show a note marker).
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }
    }
}
