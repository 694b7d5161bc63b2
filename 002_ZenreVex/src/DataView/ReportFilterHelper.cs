using System;
using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Applies a report filter to a player's hands, which must be passed in the order they were
    /// played: besides the hand filter it checks the length of the session the hand was played in
    /// and, for tournaments, the tournament filter and the player's rebuys in that tournament.
    /// </summary>
    public class ReportFilterHelper
    {
        private readonly ReportFilter filter;
        private readonly bool isTourney;
        private readonly PlayersStatisticsData psd;
        private readonly bool checkSessionLength;
        private readonly Dictionary<int, bool> tournamentHits = new Dictionary<int, bool>();
        private readonly TournamentInfoRepository tournaments;

        private DateTime sessionStarts;
        private DateTime lastHandDate;

        public ReportFilterHelper(ReportFilter filter, bool isTourney, PlayersStatisticsData psd)
        {
            this.filter = filter;
            this.isTourney = isTourney;
            this.psd = psd;
            checkSessionLength = !filter.ReportHandDataFilter.CurrentSessionLengthMinutes.Overlaps(Range.ZeroToInf);
            if (isTourney)
                tournaments = Workflow.Get<TournamentInfoRepository>();
        }

        public bool ProcessReportHandData(ReportHandData data)
        {
            // The session is followed for every hand, even one rejected below, so the length of
            // the next one is right.
            double sessionMinutes = FollowSession(data.Date);

            if (!filter.ReportHandDataFilter.Hits(data))
                return false;

            if (checkSessionLength && !filter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(sessionMinutes))
                return false;

            return !isTourney || HitsTournament(data.TournamentId);
        }

        /// <summary>
        /// Minutes from the start of the session to the hand; a pause of
        /// SessionsHelper.MaxInactiveIntervalInSession starts a new session.
        /// </summary>
        private double FollowSession(DateTime date)
        {
            if (lastHandDate == default(DateTime) || date - lastHandDate >= SessionsHelper.MaxInactiveIntervalInSession)
                sessionStarts = date;

            lastHandDate = date;
            return (date - sessionStarts).TotalMinutes;
        }

        /// <summary>
        /// The player's tournaments started within the date range that pass the tournament filter
        /// and the rebuys range, in the order they started; tournaments whose info is not known
        /// are left out.
        /// </summary>
        public IEnumerable<LastTournamentsReportRow> GetTournaments(ReportDateRange dateRange, Currencies currency)
        {
            foreach (PlayerTournamentSummary summary in psd.TournamentSummaries.GetAllSummariesSorted())
            {
                TournamentInfo info = tournaments.Get(summary.TournamentId);
                if (info != null && dateRange.Hits(summary.DateStart) && HitsTournament(summary.TournamentId))
                    yield return new LastTournamentsReportRow(summary, info, currency);
            }
        }

        private bool HitsTournament(int tournamentId)
        {
            if (tournamentHits.TryGetValue(tournamentId, out bool hits))
                return hits;

            TournamentInfo info = tournaments?.Get(tournamentId);
            // A tournament not known yet passes only a filter that restricts nothing.
            hits = info != null ? filter.TournamentInfoFilter.Hits(info) : filter.TournamentInfoFilter.HitsAllHands();

            if (hits && !filter.IsRebuysRangeDefault)
            {
                PlayerTournamentSummary summary = psd?.TournamentSummaries?.GetSummary(tournamentId);
                hits = filter.RebuysRange.Contains(summary?.RebuysCount ?? 0);
            }

            tournamentHits[tournamentId] = hits;
            return hits;
        }
    }
}
