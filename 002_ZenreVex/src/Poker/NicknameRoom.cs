/*
 * Pairs a player nickname with a room as a protobuf-serializable value struct, printed as the
 * nickname followed by the room abbreviation in parentheses.
 */
using ZenreVex.Common;
using ProtoBuf;
using System.Collections.Generic;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        [ProtoMember(1)]
        public string Nickname { get; set; }
        [ProtoMember(2)]
        public Rooms Room { get; set; }

        public override string ToString() { return Nickname + " (" + Room.ToAbbreviation() + ")"; }

        /// <summary>
        /// As a players provider, a single entry yields only itself.
        /// </summary>
        public IEnumerable<NicknameRoom> GetPlayers() { yield return this; }
    }
}
