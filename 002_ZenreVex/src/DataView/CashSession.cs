using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Cash hands played without a long pause (SessionsHelper.MaxInactiveIntervalInSession), with
    /// their time span and winnings. Auto-imported hands are added while the session is shown, so
    /// the hand list is guarded by a lock.
    /// </summary>
    public class CashSession
    {
        private readonly object lockObject = new object();

        public List<ReportHandData> HandDatas { get; } = new List<ReportHandData>();

        public DateTime DateStarts { get; private set; }

        public DateTime DateEnds { get; private set; }

        public TimeSpan Length => DateEnds - DateStarts;

        public WinningsData WinningsData { get; } = new WinningsData(false);

        public CashSession(ReportHandData firstHand)
        {
            DateStarts = firstHand.Date;
            DateEnds = firstHand.Date;
            Add(firstHand);
        }

        public void Add(ReportHandData handData)
        {
            lock (lockObject)
            {
                HandDatas.Add(handData);
                DateStarts = DateTimeHelper.Min(DateStarts, handData.Date);
                DateEnds = DateTimeHelper.Max(DateEnds, handData.Date);
                WinningsData.Add(handData);
            }
        }

        /// <summary>
        /// Adds a hand just imported, as the given player's hand.
        /// </summary>
        public void Add(Hand hand, NicknameRoom player)
        {
            Add(ReportHandData.FromHand(hand, hand.GetPlayer(player.Nickname), hand.IdInDatabase, Workflow.Get<PlayersBaseStatsRepository>()));
        }

        /// <summary>
        /// A copy of the hand list, for views that change their list.
        /// </summary>
        public List<ReportHandData> HandDatasCloned()
        {
            lock (lockObject)
                return new List<ReportHandData>(HandDatas);
        }

        /// <summary>
        /// True when the hand was played inside the session or less than
        /// SessionsHelper.MaxInactiveIntervalInSession before its start or after its end.
        /// </summary>
        public bool OverlapsHand(Hand hand)
        {
            if (new DateRange(DateStarts, DateEnds).Contains(hand.DatePlayed))
                return true;

            if (hand.DatePlayed > DateEnds)
                return hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession;

            return DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession;
        }
    }
}
