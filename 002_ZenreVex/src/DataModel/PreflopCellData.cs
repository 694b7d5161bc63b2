using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand on the preflop diagram: its cell (starting hand, 0 to 168), whether the player
    /// raised or called, and the sizing, date and profit of the spot.
    /// </summary>
    [ProtoContract]
    public struct PreflopCellData
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public byte CellIndex;
        [ProtoMember(3)] public bool IsRaise;
        [ProtoMember(4)] public bool IsVsHero;
        [ProtoMember(5)] public ushort DateHash;
        [ProtoMember(6)] public int BetSizingId;
        [ProtoMember(7)] public float ActionProfit;
    }
}
