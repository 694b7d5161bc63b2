using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A configured game type (ConfigGameTypes): its id, under which statistics are kept, and the
    /// condition a hand must meet to belong to it.
    /// </summary>
    [ProtoContract]
    public class GameTypeOption
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public GameType GameType;
    }
}
