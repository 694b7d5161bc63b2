/*
 * Holds a protobuf-serializable set of criteria over report hands and tests each hand against
 * them. Hits first runs a chain of direct checks: action filter, positions, room, ranges and game
 * flags. It then checks stack depth in big blinds, showdown, fish vpip, fish distance and finally
 * the preflop hand grid, returning false at the first miss. HitsAllHands tells whether the filter
 * still leaves the set of hands unrestricted. Equals compares the criteria, including the nested
 * action filter.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// Null means any room; a value restricts hands to that room only.
        /// </summary>
        [ProtoMember(1)]
        public Rooms? Room;
        [ProtoMember(2)]
        public Range FishCount;
        [ProtoMember(3)]
        public Range BbAmount;
        [ProtoMember(4)]
        public bool IsZoom;
        [ProtoMember(5)]
        public bool IsCap;
        [ProtoMember(6)]
        public bool IsLimit;
        [ProtoMember(7)]
        public bool IsPotLimit;
        [ProtoMember(8)]
        public Range PlayersInHand;
        [ProtoMember(9)]
        public Range TableSize;
        /// <summary>
        /// Measured in big blinds: Hits divides the hand's initial stack by its big blind before
        /// testing this range.
        /// </summary>
        [ProtoMember(10)]
        public Range InitialStacksize;
        /// <summary>
        /// Null ignores showdown; true or false requires the hand's WentToSd to match.
        /// </summary>
        [ProtoMember(11)]
        public bool? WentToShowdown;
        /// <summary>
        /// When set, the position reached by shifting the player's position this many steps must
        /// hold a fish.
        /// </summary>
        [ProtoMember(12)]
        public int? DistanceToFish;
        /// <summary>
        /// Hits skips this check whenever the range Overlaps 0 to 100. Otherwise a hand needs at
        /// least one fish and a max fish vpip inside the range.
        /// </summary>
        [ProtoMember(13)]
        public Range MaxFishVpip;
        /// <summary>
        /// IsNoLimit, IsHoldem and IsOmaha are requirements only when true. No-limit means neither
        /// limit nor pot-limit, and Holdem means not Omaha.
        /// </summary>
        [ProtoMember(14)]
        public bool IsNoLimit;
        [ProtoMember(15)]
        public bool IsHoldem;
        [ProtoMember(16)]
        public bool IsOmaha;
        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes;
        /// <summary>
        /// One flag per hole-card cell, indexed by the hand's HoleCardsCellNmb; null admits every
        /// holding.
        /// </summary>
        [ProtoMember(18)]
        public bool[] PreflopRange;
        [ProtoMember(19)]
        public bool WonHand;
        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;
        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter;
        /// <summary>
        /// PlayerPositions and PositionsOfFirstRaiser are flag sets. None disables the test;
        /// otherwise the hand's position must intersect the set.
        /// </summary>
        [ProtoMember(22)]
        public Positions PlayerPositions;
        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;
        /// <summary>
        /// When true, the hand must have been in position on the flop. IsOutOfPositionFlop works
        /// the same way, so setting both requires both flags on the hand.
        /// </summary>
        [ProtoMember(24)]
        public bool IsInPositionFlop;
        [ProtoMember(25)]
        public bool IsOutOfPositionFlop;

        /// <summary>
        /// Shared instance built with the constructor's unrestricted values; its fields stay public
        /// and writable.
        /// </summary>
        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        /// <summary>
        /// A new filter lets every hand through: full ranges (a table has 2 to 10 seats, vpip runs
        /// 0 to 100), no flags and no action restriction.
        /// </summary>
        public ReportHandDataFilter()
        {
            FishCount = new Range(0, 10);
            BbAmount = Range.ZeroToInf;
            PlayersInHand = new Range(2, 10);
            TableSize = new Range(2, 10);
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroTo100;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
            ActionFilter = new ReportHandDataActionFilter();
        }

        public bool Hits(ReportHandData data)
        {
            #region compare params with one to one

            // Any failing test short-circuits the chain and rejects the hand; the empty
            // then-branch only lets a passing hand continue.
            if ((ActionFilter.Hits(data)) &&
                ((PlayerPositions == Positions.None) || PlayerPositions.Intersect(data.Position)) &&
                IsPositionOfFirstRaiserNone(data) &&
                CompareIsInPositionFlop(data) &&
                CompareIsOutOfPositionFlop(data) &&
                CompareRoom(data) &&
                FishCount.Contains(data.FishCount) &&
                BbAmount.Contains(data.BbAmountInDollarsOrChips) &&
                CompareMisc(data) &&
                PlayersInHand.Contains(data.InitialPlayersCount) &&
                TableSize.Contains(data.TableSize)
                )
            { }
            else
                return false;

            #endregion

            #region compare params with list as parameter
            // Stack depth is the initial stack over the big blind: 2000 chips at a big blind of 20
            // is 100 bb. The division is done in double, so a zero big blind gives infinity or NaN
            // instead of throwing.
            if (InitialStacksizeInBbNotContains(data)) return false;

            if (!IntCompareShowDown(data)) return false;

            if (!IsntMaxFishVpipNorApplyingToEmptyFish(data)) return false;

            #endregion

            // The fish-distance test runs only when DistanceToFish is set, and then a hand without
            // any fish fails.
            if (DistanceToFish.HasValue && !ShiftedPositionIntersectsFishPositions(data.Position, data.FishPositions, data.InitialPlayersCount))
                return false;

            // PreflopRange needs an entry for every cell index a hand can report, or the lookup
            // throws.
            return PreflopRange == null || PreflopRange[data.HoleCardsCellNmb];
        }

        /// <summary>
        /// Returns true only when nothing narrows the set of hands. That means no flags, no room,
        /// both position sets None, no showdown or fish-distance requirement, and each range
        /// overlapping its constructor default.
        /// </summary>
        public bool HitsAllHands()
        {
            // compare params with list as parameter
            var allHandsFilter = new ReportHandDataFilter();

            if ((ActionFilter.HitsAllHands()) &&
                (IsInPositionFlop == false) &&
                (IsOutOfPositionFlop == false) &&
                (!Room.HasValue) &&
                (PositionsOfFirstRaiser == Positions.None) &&
                (PlayerPositions == Positions.None) &&
                (FishCount.Overlaps(allHandsFilter.FishCount)) &&
                (BbAmount.Overlaps(allHandsFilter.BbAmount)) &&
                (PlayersInHand.Overlaps(allHandsFilter.PlayersInHand)) &&
                (TableSize.Overlaps(allHandsFilter.TableSize)) &&
                (InitialStacksize.Overlaps(allHandsFilter.InitialStacksize)) &&
                (!DistanceToFish.HasValue) &&
                (MaxFishVpip.Overlaps(allHandsFilter.MaxFishVpip)) &&
                (!WentToShowdown.HasValue) &&
                (IsCap == false) &&
                (IsLimit == false) &&
                (IsZoom == false) &&
                (IsPotLimit == false) &&
                (IsNoLimit == false) &&
                (IsHoldem == false) &&
                (IsOmaha == false) &&
                (CurrentSessionLengthMinutes.Overlaps(allHandsFilter.CurrentSessionLengthMinutes)))
            { }
            else
                return false;

            // compare preflopranges
            if (PreflopRange == null)
                return true;

            // A grid with no cell selected counts as unrestricted here, although Hits would reject
            // every hand with it.
            return !PreflopRange.Any(x => x);
        }

        /// <summary>
        /// Fails outright when no seat holds a fish. Otherwise it shifts the player's position by
        /// DistanceToFish over the hand's starting player count and tests the result against the
        /// fish flag set.
        /// </summary>
        private bool ShiftedPositionIntersectsFishPositions(Positions position, Positions fishPositions, int playersCount)
        {
            if (fishPositions == Positions.None)
                return false;

            return (fishPositions & position.GetPositionShifted(DistanceToFish.Value, playersCount)) > 0;
        }

        private bool IntCompareShowDown(ReportHandData data)
        {
            return !WentToShowdown.HasValue || data.WentToSd == WentToShowdown;
        }

        private bool IsntMaxFishVpipNorApplyingToEmptyFish(ReportHandData data)
        {
            return MaxFishVpip.Overlaps(Range.ZeroTo100) || (data.FishCount > 0 && MaxFishVpip.Contains(data.MaxFishVpip));
        }

        /// <summary>
        /// Returns true when the hand falls outside the range, so Hits rejects on true.
        /// </summary>
        private bool InitialStacksizeInBbNotContains(ReportHandData data)
        {
            var initialStackSizeInBb = (double) data.InitialStackSize / data.BBAmount;
            return !InitialStacksize.Contains(initialStackSizeInBb);
        }

        private bool CompareIsInPositionFlop(ReportHandData data)
        {
            return !IsInPositionFlop || data.IsInPositionFlop;
        }

        private bool CompareIsOutOfPositionFlop(ReportHandData data)
        {
            return !IsOutOfPositionFlop || data.IsOutOfPositionFlop;
        }

        private bool CompareRoom(ReportHandData data)
        {
            return !Room.HasValue || (data.Room == Room.Value);
        }

        /// <summary>
        /// None accepts every hand. Otherwise the hand needs a recorded first raiser whose position
        /// intersects the set, so hands without one fail.
        /// </summary>
        private bool IsPositionOfFirstRaiserNone(ReportHandData data)
        {
            return PositionsOfFirstRaiser == Positions.None ||
                   (data.PositionOfFirstRaiser.HasValue &&
                    PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value));
        }

        /// <summary>
        /// Each flag set to true is a requirement and false flags accept any hand. Contradictory
        /// flags, such as IsLimit with IsNoLimit, reject every hand.
        /// </summary>
        private bool CompareMisc(ReportHandData data)
        {
            return CompareMiscIsZoom(data) &&
                   CompareMiscCap(data) &&
                   CompareMiscLimit(data) &&
                   CompareMiscPotLimit(data) &&
                   CompareMiscNoLimit(data) &&
                   CompareMiscNotOmaha(data) &&
                   CompareMiscOmaha(data);
        }

        private bool CompareMiscCap(ReportHandData data)
        {
            return !IsCap || data.IsCap;
        }

        private bool CompareMiscIsZoom(ReportHandData data)
        {
            return !IsZoom || data.IsZoom;
        }

        private bool CompareMiscLimit(ReportHandData data)
        {
            return !IsLimit || data.IsLimit;
        }

        private bool CompareMiscPotLimit(ReportHandData data)
        {
            return !IsPotLimit || data.IsPotLimit;
        }

        private bool CompareMiscNoLimit(ReportHandData data)
        {
            return !IsNoLimit || !data.IsLimit && !data.IsPotLimit;
        }

        private bool CompareMiscOmaha(ReportHandData data)
        {
            return !IsOmaha || data.IsOmaha;
        }

        /// <summary>
        /// Holdem is treated as any game that is not Omaha.
        /// </summary>
        private bool CompareMiscNotOmaha(ReportHandData data)
        {
            return !IsHoldem || !data.IsOmaha;
        }

        /// <summary>
        /// Compares every criterion that Hits reads, plus CurrentSessionLengthMinutes; preflop
        /// grids go through PreflopRangeHelper. A null other throws, since its fields are read
        /// directly.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            bool paramsComparison = true &&
                   (Room == other.Room) &&
                   (FishCount.Equals(other.FishCount)) &&
                   (BbAmount.Equals(other.BbAmount)) &&
                   (IsZoom == other.IsZoom) &&
                   (IsCap == other.IsCap) &&
                   (IsLimit == other.IsLimit) &&
                   (IsPotLimit == other.IsPotLimit) &&
                   (PlayersInHand.Equals(other.PlayersInHand)) &&
                   (TableSize.Equals(other.TableSize)) &&
                   (InitialStacksize.Equals(other.InitialStacksize)) &&
                   (WentToShowdown == other.WentToShowdown) &&
                   (DistanceToFish == other.DistanceToFish) &&
                   (MaxFishVpip.Equals(other.MaxFishVpip)) &&
                   (IsNoLimit == other.IsNoLimit) &&
                   (IsHoldem == other.IsHoldem) &&
                   (IsOmaha == other.IsOmaha) &&
                   (CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes)) &&
                   PreflopRangeHelper.AreRangesEqual(PreflopRange, other.PreflopRange) &&
                   (IsInPositionFlop == other.IsInPositionFlop) &&
                   (IsOutOfPositionFlop == other.IsOutOfPositionFlop) &&
                   (PositionsOfFirstRaiser == other.PositionsOfFirstRaiser) &&
                   (PlayerPositions == other.PlayerPositions);

            // ActionFilter is compared by its own Equals, so it must be set on this instance.
            return ActionFilter.Equals(other.ActionFilter) &&
                   paramsComparison;
        }
    }
}
