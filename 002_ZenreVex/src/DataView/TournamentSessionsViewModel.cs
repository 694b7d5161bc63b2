/*
 * Supplies the tournament rows of the sessions view. Only summaries that start inside the report
 * date range are kept. SessionsHelper groups them into sessions and fills the summary totals, and
 * each session is wrapped in a row view model. Choosing a row loads its graph.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tournament sessions for the chosen date range (SessionsHelper.GetTournamentSessions), the
    /// newest first, with amounts in the main currency.
    /// </summary>
    public class TournamentSessionsViewModel : SessionsViewModel<TournamentSessionViewModel, TournamentSessionsSummary>
    {
        public IPlayersProvider Players;

        protected override IEnumerable<TournamentSessionViewModel> GetSessions(PlayersStatisticsData psd, out TournamentSessionsSummary summary)
        {
            // The summary comes back through out from SessionsHelper; ToList then builds every row
            // view model at once, ordered by start date.
            return SessionsHelper.GetTournamentSessions(psd.TournamentSummaries.GetAllSummariesSorted().Where(x => ReportDateRange.Hits(x.DateStart)),
                    Workflow.Get<TournamentInfoRepository>(), ConfigCurrencies.I.MainCurrency, out summary)
                .OrderByDescending(x => x.DateStarts)
                .Select(x => new TournamentSessionViewModel(x, psd, Players))
                .ToList();
        }

        /// <summary>
        /// A row with no graph loads nothing. Otherwise the handler returns at the await while the
        /// graph loads.
        /// </summary>
        protected override async void OnSelectedSessionChanged(TournamentSessionViewModel selectedSession)
        {
            if (selectedSession?.Graph == null)
                return;

            await selectedSession.Graph.LoadAsync();
        }
    }
}
