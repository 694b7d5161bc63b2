using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// One person under several nicknames or rooms, whose statistics are shown together.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider
    {
        [ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players ?? new List<NicknameRoom>();
        }
    }
}
