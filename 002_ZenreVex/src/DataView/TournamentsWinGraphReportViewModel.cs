/*
 * Builds a cumulative win graph of a fixed list of tournament summaries in a fixed currency; a
 * null list becomes an empty one. Load fetches each tournament's info and turns the summaries into
 * running totals. It is reached directly, through Reload, or on a worker task through LoadAsync.
 * Setting Points also raises the change notice for Total, and IsLoaded is set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The winnings graph of a list of tournaments: one cumulative point per tournament in the
    /// order they started, its net won (prize less buy-ins and rebuys) in the given currency.
    /// Tournaments whose info is not known are left out.
    /// </summary>
    public class TournamentsWinGraphReportViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<PlayerTournamentSummary> summaries;
        private readonly Currencies currency;
        private List<DataModel.WinGraphPoint> points;
        private bool isLoaded;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check; nothing in this
        /// class raises it.
        /// </summary>
        public event Action ReloadRequested = delegate { };

        public TournamentsWinGraphReportViewModel(List<PlayerTournamentSummary> summaries, Currencies currency)
        {
            this.summaries = summaries ?? new List<PlayerTournamentSummary>();
            this.currency = currency;
        }

        public List<DataModel.WinGraphPoint> Points
        {
            get => points;
            set
            {
                points = value;
                RaisePropertyChanged(nameof(Points));
                // Total is read from points, so its notice has to go out with every new list.
                RaisePropertyChanged(nameof(Total));
            }
        }

        /// <summary>
        /// The last point: the totals of all the tournaments, or null with none.
        /// </summary>
        public DataModel.WinGraphPoint Total => points?.LastOrDefault();

        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public void Load()
        {
            Points = GetPoints(summaries, currency, Workflow.Get<TournamentInfoRepository>());
            // IsLoaded turns true only after Points is set, so anything bound to it finds the
            // points already there.
            IsLoaded = true;
        }

        public void Reload()
        {
            Load();
        }

        public async Task LoadAsync()
        {
            // Load runs wholly on the worker, so Points and IsLoaded are set from that thread.
            await Task.Run(() => Load());
        }

        public static List<DataModel.WinGraphPoint> GetPoints(IEnumerable<PlayerTournamentSummary> summaries, Currencies currency, TournamentInfoRepository tournaments)
        {
            var result = new List<DataModel.WinGraphPoint>();
            var total = new DataModel.WinGraphPoint();

            // Tournaments are taken by start date, but each point is dated by the tournament's
            // end.
            foreach (PlayerTournamentSummary summary in summaries.OrderBy(x => x.DateStart))
            {
                TournamentInfo info = tournaments.Get(summary.TournamentId);
                if (info == null)
                    continue;

                // When the amount invested is unknown it counts as 0, so the whole prize counts as
                // net won.
                double invested = summary.TotalMoneyInvested(info) ?? 0;
                // For example, a prize of 50 with 20 invested adds 30, converted from the
                // tournament's currency into the graph's.
                total.AmountWon += (summary.Prize - invested).ConvertCurrencies(info.Currency, currency);
                total.HandsCount += summary.HandsCount;
                total.TimePlayed += summary.Duration;

                // A new point is made per tournament and total is passed to its Add, so the list
                // never holds the running total object itself. Tournaments netting +30 and then
                // -10 give points of 30 and 20.
                var point = new DataModel.WinGraphPoint().Add(total);
                point.Date = summary.DateEnd;
                result.Add(point);
            }

            return result;
        }
    }
}
