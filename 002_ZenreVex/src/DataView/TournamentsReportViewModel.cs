/*
 * Fills a tournament report page. Update reads the report's filter, the chosen date range and the
 * main currency. On a worker task it takes the matching tournaments and groups them: by buy-in for
 * BuyIns, by tournament type for any other report. It publishes one row per group, ordered by key,
 * and setting Rows raises the change notice the page binds to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report page of the player's tournaments grouped into rows, by buy-in (BuyIns; null when
    /// not known) or by tournament type (TournamentsResults), each row with its winnings and
    /// places, in the main currency.
    /// </summary>
    public class TournamentsReportViewModel : ReportViewModel
    {
        private List<TournamentWinningsRow> rows;

        public TournamentsReportViewModel(ReportTypes type, PlayersStatisticsData psd = null)
            : base(type, true, psd)
        {
        }

        public string FirstColumnHeader => Type.GetFirstColumnHeader();

        public List<TournamentWinningsRow> Rows
        {
            get => rows;
            set
            {
                rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        public override async void Update()
        {
            // With no statistics data the page shows an empty list, and the update flags keep
            // their previous values.
            if (Psd == null)
            {
                Rows = new List<TournamentWinningsRow>();
                return;
            }

            IsUpdated = false;
            IsUpdating = true;
            CancellationTokenSource = new System.Threading.CancellationTokenSource();

            // The filter, date range and currency are read here, before the task starts, so the
            // worker uses these values.
            var reportFilterHelper = new ReportFilterHelper(ConfigReports.I.GetReportFilter(Type, IsTourney), IsTourney, Psd);
            ReportDateRange dateRange = DateRangeDialog.GetModel();
            Currencies currency = ConfigCurrencies.I.MainCurrency;

            // Each group's key becomes its row title, and the row lists its tournament ids, sums
            // the winnings in the main currency and counts places. For example, three tournaments
            // with buy-ins 5, 5 and 10 give two rows: 5 with two ids and 10 with one.
            Rows = await Task.Factory.StartNew(() => reportFilterHelper.GetTournaments(dateRange, currency)
                .GroupBy(GetGroup)
                .OrderBy(x => x.Key)
                .Select(x => new TournamentWinningsRow
                {
                    Title = x.Key,
                    TounamentsIds = x.Select(t => t.Summary.TournamentId).ToList(),
                    WinningsData = x.Aggregate(new TournamentsWinData(), (data, t) => data.Add(t.Summary, t.TournamentInfo, currency)),
                    PlacesData = x.Aggregate(new TournamentsPlacesData { PlaceCounts = new int[12] }, (data, t) => data.AddPlace(t.Summary.Place)),
                    Currency = currency
                })
                .ToList());

            IsUpdating = false;
            IsUpdated = true;
        }

        /// <summary>
        /// The key is returned as object, so rows are ordered by whatever comparison the buy-in or
        /// the tournament type provides.
        /// </summary>
        private object GetGroup(LastTournamentsReportRow tournament)
        {
            if (Type == ReportTypes.BuyIns)
                return tournament.TournamentInfo.BuyIn;

            return TournamentType.FromTournamentInfo(tournament.TournamentInfo);
        }
    }
}
