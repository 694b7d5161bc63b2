using System;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's result in one tournament: hands played, dates, rebuys, place and prize
    /// (bounties included).
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public int TournamentId;

        [ProtoMember(2)]
        public int HandsCount;

        [ProtoMember(3)]
        public DateTime DateStart;

        [ProtoMember(4)]
        public DateTime DateEnd;

        [ProtoMember(5)]
        public short RebuysCount;

        /// <summary>
        /// Finishing place; 0 while it is not known.
        /// </summary>
        [ProtoMember(6)]
        public int Place;

        [ProtoMember(7)]
        public float Prize;

        public TimeSpan Duration => DateEnd - DateStart;

        /// <summary>
        /// The buy-in (with rake) paid for the entry and each rebuy, or null when the tournament's
        /// buy-in is not known.
        /// </summary>
        public double? TotalMoneyInvested(TournamentInfo info)
        {
            return info.BuyIn * (1 + RebuysCount);
        }

        /// <summary>
        /// Adds another part of the same tournament's result: counts and prizes add up, the dates
        /// widen, and a known place replaces an unknown one.
        /// </summary>
        public PlayerTournamentSummary Add(PlayerTournamentSummary other)
        {
            HandsCount += other.HandsCount;
            RebuysCount += other.RebuysCount;
            Prize += other.Prize;
            if (other.Place != 0)
                Place = other.Place;

            if (other.DateStart != default(DateTime))
                DateStart = DateStart == default(DateTime) ? other.DateStart : DateTimeHelper.Min(DateStart, other.DateStart);
            DateEnd = DateTimeHelper.Max(DateEnd, other.DateEnd);
            return this;
        }
    }
}
