using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A game-type condition: cash or tournament, limit kind, fast-fold, cap, how many players
    /// are dealt in and the big blind. A flag pair left unset (neither cash nor tournament, no
    /// limit kind) accepts every hand on that point.
    /// </summary>
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        [ProtoMember(1)] public bool IsCash;
        [ProtoMember(2)] public bool IsTourney;
        [ProtoMember(3)] public bool IsNoLimit;
        [ProtoMember(4)] public bool IsLimit;
        [ProtoMember(5)] public bool IsPotLimit;
        [ProtoMember(6)] public bool IsNoLimitOrPotLimit;
        [ProtoMember(7)] public bool IsZoom;
        [ProtoMember(8)] public bool IsCap;
        [ProtoMember(9)] public Range PlayersInHandRange = new Range(2, 10);
        [ProtoMember(10)] public Range BBAmountRange = Range.ZeroToInf;

        /// <summary>
        /// Whether the hand is of this game type. Fast-fold and cap must match exactly; the ranges
        /// are checked against the number of players and the big blind.
        /// </summary>
        public bool Hits(Hand hand)
        {
            if (IsCash && hand.IsTourney || IsTourney && !hand.IsTourney)
                return false;

            bool isNoLimit = !hand.IsLimit && !hand.IsPotLimit;
            if (IsNoLimit && !isNoLimit || IsLimit && !hand.IsLimit || IsPotLimit && !hand.IsPotLimit
                || IsNoLimitOrPotLimit && hand.IsLimit)
                return false;

            if (IsZoom != hand.IsZoom || IsCap != hand.IsCap)
                return false;

            if (PlayersInHandRange != null && !PlayersInHandRange.Contains(hand.Players.Count))
                return false;

            return BBAmountRange == null || BBAmountRange.Contains(hand.BBAmount, 1e-9);
        }

        public bool Equals(GameType other)
        {
            if (other == null)
                return false;

            return IsCash == other.IsCash && IsTourney == other.IsTourney && IsNoLimit == other.IsNoLimit
                   && IsLimit == other.IsLimit && IsPotLimit == other.IsPotLimit
                   && IsNoLimitOrPotLimit == other.IsNoLimitOrPotLimit && IsZoom == other.IsZoom
                   && IsCap == other.IsCap && Equals(PlayersInHandRange, other.PlayersInHandRange)
                   && Equals(BBAmountRange, other.BBAmountRange);
        }

        public override bool Equals(object obj) => Equals(obj as GameType);

        public override int GetHashCode()
        {
            return (IsCash ? 1 : 0) | (IsTourney ? 2 : 0) | (IsNoLimit ? 4 : 0) | (IsLimit ? 8 : 0)
                   | (IsPotLimit ? 16 : 0) | (IsNoLimitOrPotLimit ? 32 : 0) | (IsZoom ? 64 : 0) | (IsCap ? 128 : 0);
        }
    }
}
