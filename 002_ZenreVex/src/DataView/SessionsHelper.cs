using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public static class SessionsHelper
    {
        /// <summary>
        /// The longest pause between two hands of one session; a longer pause starts a new one.
        /// </summary>
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Splits cash hands into sessions in the order they were played: a hand played less than
        /// MaxInactiveIntervalInSession after the previous one joins its session. The summary adds
        /// up every session.
        /// </summary>
        public static List<CashSession> GetSessions(IEnumerable<ReportHandData> handDatas, out SessionsSummary summary)
        {
            var sessions = new List<CashSession>();
            summary = new SessionsSummary();
            CashSession current = null;

            foreach (ReportHandData handData in handDatas.OrderBy(x => x.Date))
            {
                if (current != null && handData.Date - current.DateEnds < MaxInactiveIntervalInSession)
                {
                    current.Add(handData);
                    continue;
                }

                current = new CashSession(handData);
                sessions.Add(current);
            }

            foreach (CashSession session in sessions)
                summary.Add(session);

            return sessions;
        }

        /// <summary>
        /// Groups tournaments in the order they started: a tournament started less than
        /// MaxInactiveIntervalInSession after the session's last one ended joins it. Tournaments
        /// whose info is not known are left out. The summary adds up every tournament.
        /// </summary>
        public static List<TournamentSession> GetTournamentSessions(IEnumerable<PlayerTournamentSummary> summaries, TournamentInfoRepository tournaments,
            Currencies currency, out TournamentSessionsSummary summary)
        {
            var sessions = new List<TournamentSession>();
            summary = new TournamentSessionsSummary { WinData = new TournamentsWinData() };
            TournamentSession current = null;

            foreach (PlayerTournamentSummary tournamentSummary in summaries.OrderBy(x => x.DateStart))
            {
                TournamentInfo info = tournaments.Get(tournamentSummary.TournamentId);
                if (info == null)
                    continue;

                if (current == null || tournamentSummary.DateStart - current.DateEnds >= MaxInactiveIntervalInSession)
                {
                    current = new TournamentSession
                    {
                        DateStarts = tournamentSummary.DateStart,
                        DateEnds = tournamentSummary.DateEnd,
                        Tournaments = new List<LastTournamentsReportRow>(),
                        WinData = new TournamentsWinData(),
                        Currency = currency
                    };
                    sessions.Add(current);
                }

                current.Add(tournamentSummary, info);
                summary.Add(tournamentSummary, info, currency);
            }

            return sessions;
        }
    }
}
