using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The action part of a report hand filter: preflop facing and action rows per street, the
    /// all-in and last streets and the players seen on the flop. An empty list or a null value
    /// means no restriction.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        [ProtoMember(1)]
        public List<PreflopActionFacing> PreflopActionFacing = new List<PreflopActionFacing>();
        [ProtoMember(2)]
        public List<PreflopActionRows> PreflopActionRows = new List<PreflopActionRows>();
        [ProtoMember(3)]
        public List<PostflopActionRows> FlopActionRows = new List<PostflopActionRows>();
        [ProtoMember(4)]
        public List<PostflopActionRows> TurnActionRows = new List<PostflopActionRows>();
        [ProtoMember(5)]
        public List<PostflopActionRows> RiverActionRows = new List<PostflopActionRows>();
        [ProtoMember(6)]
        public Streets? AllInStreet;
        [ProtoMember(7)]
        public Streets? LastStreet;
        [ProtoMember(8)]
        public PlayersCountOnFlop? PlayersCountOnFlop;

        /// <summary>
        /// Every set part must match the hand: a listed row or facing must be the hand's one.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            return HitsList(PreflopActionFacing, data.PreflopActionFacing) &&
                   HitsList(PreflopActionRows, data.PreflopActionRow) &&
                   HitsList(FlopActionRows, data.FlopActionRow) &&
                   HitsList(TurnActionRows, data.TurnActionRow) &&
                   HitsList(RiverActionRows, data.RiverActionRow) &&
                   (AllInStreet == null || data.AllInStreet == AllInStreet) &&
                   (LastStreet == null || data.LastStreet == LastStreet) &&
                   (PlayersCountOnFlop == null || data.PlayersCountOnFlop == PlayersCountOnFlop);
        }

        /// <summary>
        /// True when no part restricts the hands.
        /// </summary>
        public bool HitsAllHands()
        {
            return IsEmpty(PreflopActionFacing) && IsEmpty(PreflopActionRows) && IsEmpty(FlopActionRows) &&
                   IsEmpty(TurnActionRows) && IsEmpty(RiverActionRows) &&
                   AllInStreet == null && LastStreet == null && PlayersCountOnFlop == null;
        }

        public bool Equals(ReportHandDataActionFilter other)
        {
            if (other == null)
                return false;

            return SameItems(PreflopActionFacing, other.PreflopActionFacing) &&
                   SameItems(PreflopActionRows, other.PreflopActionRows) &&
                   SameItems(FlopActionRows, other.FlopActionRows) &&
                   SameItems(TurnActionRows, other.TurnActionRows) &&
                   SameItems(RiverActionRows, other.RiverActionRows) &&
                   AllInStreet == other.AllInStreet &&
                   LastStreet == other.LastStreet &&
                   PlayersCountOnFlop == other.PlayersCountOnFlop;
        }

        private static bool HitsList<T>(List<T> list, T value)
        {
            return IsEmpty(list) || list.Contains(value);
        }

        private static bool IsEmpty<T>(List<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// A null list and an empty list are the same; the order of the items does not count.
        /// </summary>
        private static bool SameItems<T>(List<T> x, List<T> y)
        {
            if (IsEmpty(x) || IsEmpty(y))
                return IsEmpty(x) && IsEmpty(y);
            return x.Count == y.Count && !x.Except(y).Any() && !y.Except(x).Any();
        }
    }
}
