/*
 * Accumulates total duration and win data across tournament summaries. Add returns the same
 * instance, so calls can be chained.
 */
using System;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentSessionsSummary
    {
        #region Properties

        public TimeSpan Duration { get; set; }

        public TournamentsWinData WinData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// WinData must be assigned beforehand because Add calls into it directly.
        /// </summary>
        public TournamentSessionsSummary Add(PlayerTournamentSummary summary, TournamentInfo info, Currencies currency)
        {
            this.Duration += summary.Duration;
            this.WinData.Add(summary, info, currency);
            return this;
        }

        #endregion
    }
}
