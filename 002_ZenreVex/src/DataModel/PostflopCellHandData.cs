using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand on the postflop diagram: the hand strength group (FilterGroup id) it fell into,
    /// its board group (short id, 0 for none), sizing, date and profit.
    /// </summary>
    [ProtoContract]
    public class PostflopCellHandData
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public int GroupId;
        [ProtoMember(3)] public int BoardGroupId;
        [ProtoMember(4)] public int BetSizingId;
        [ProtoMember(5)] public bool IsVsHero;
        [ProtoMember(6)] public ushort DateHash;
        [ProtoMember(7)] public float ActionProfit;

        /// <summary>
        /// The filter group (hand strength group) the hand hit.
        /// </summary>
        public int FilterGroupId => GroupId;
    }
}
