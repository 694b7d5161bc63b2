using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One cell of a hand strength card: the hand values the player must hold on each street and
    /// the board the street must show. A zero mask sets no condition on that point.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask;

        [ProtoMember(2)]
        public HandValues TurnHandValueMask;

        [ProtoMember(3)]
        public HandValues RiverHandValueMask;

        [ProtoMember(4)]
        public FlopBoard FlopBoardMask;

        [ProtoMember(5)]
        public TurnBoard TurnBoardMask;

        [ProtoMember(6)]
        public RiverBoard RiverBoardMask;

        public bool HasHandValueCondition => FlopHandValueMask != 0 || TurnHandValueMask != 0 || RiverHandValueMask != 0;

        public bool HasBoardCondition => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;

        /// <summary>
        /// The cell asks something of the board, so a hand without that board is no opportunity.
        /// </summary>
        public bool RequiresBoardHit => HasBoardCondition;

        public bool IsEmpty => !HasHandValueCondition && !HasBoardCondition;

        /// <summary>
        /// The masks as the filter editor shows the cell.
        /// </summary>
        public override string ToString()
        {
            return $"Flop: {FlopHandValueMask}; turn: {TurnHandValueMask}; river: {RiverHandValueMask}; boards: {FlopBoardMask}; {TurnBoardMask}; {RiverBoardMask}";
        }
    }
}
