/*
 * Groups tournaments into a session and presents that session to WPF bindings. TournamentSession
 * gathers tournaments through Add, widens its date range and totals, and tests whether a hand
 * falls inside or near that range. TournamentSessionViewModel copies the session's dates, rows,
 * win data, rebuy count and currency into properties that raise PropertyChanged, and builds a
 * graph and a collection view from the rows. Selecting a row rebuilds the hands tabs from the
 * matching hand data in the shared statistics. Refreshing reruns Setup on the same session object,
 * so later changes to it appear only after IsRefreshRequired is set and the command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentSessionViewModel : ObservableObject
    {
        #region Fields

        private TournamentSession session;
        private PlayersStatisticsData psd;
        private IPlayersProvider players;
        private DateTime dateStarts;
        private DateTime dateEnds;
        private TimeSpan length;
        private TournamentsWinData winningsData;
        private Currencies currency;
        private ObservableCollection<LastTournamentsReportRow> tournaments;
        private ListCollectionView tournamentsView;
        private TournamentsWinData summary;
        private int totalRebuysCount;
        private int tournamentsCount;
        private TournamentsWinGraphReportViewModel graph;
        private HandsTabsViewModel hands;
        private LastTournamentsReportRow selectedTournament;
        /// <summary>
        /// Both gates and is cleared by RefreshCommand. It starts false, so the command cannot run
        /// until something sets it.
        /// </summary>
        private bool isRefreshRequired;

        #endregion

        /// <summary>
        /// Setup runs before RefreshCommand is assigned. Every bound property is therefore filled
        /// in by the time the command exists.
        /// </summary>
        public TournamentSessionViewModel(TournamentSession tournamentSession, PlayersStatisticsData playersStatisticsData, IPlayersProvider playersProvider)
        {
            Setup(tournamentSession, playersStatisticsData, playersProvider);
            RefreshCommand = new RelayCommand(OnRefreshCommand, CanRefresh);
        }

        #region Properties

        public TournamentSession Session
        {
            get => session;
            set => session = value;
        }

        public PlayersStatisticsData Psd
        {
            get => psd;
            set => psd = value;
        }

        public IPlayersProvider Players
        {
            get => players;
            set => players = value;
        }

        /// <summary>
        /// Replaces each value with new objects built from the session, and each setter raises
        /// PropertyChanged. Bindings then move to the new collection, view and graph rather than
        /// keeping the old ones.
        /// </summary>
        private void Setup(TournamentSession tournamentSession, PlayersStatisticsData playersStatisticsData, IPlayersProvider playersProvider)
        {
            this.Session = tournamentSession;
            this.Psd = playersStatisticsData;
            this.Players = playersProvider;

            this.DateStarts = tournamentSession.DateStarts;
            this.DateEnds = tournamentSession.DateEnds;

            this.WinningsData = tournamentSession.WinData;
            // Computed the same way as TournamentSession.Length. For example, a session from 18:00
            // to 21:30 gives 3 h 30 min.
            this.Length = tournamentSession.DateEnds - tournamentSession.DateStarts;

            // The graph receives only each row's Summary plus the currency. OnRefreshCommand
            // awaits its LoadAsync after rebuilding.
            this.Graph = new TournamentsWinGraphReportViewModel(tournamentSession.Tournaments.Select(x => x.Summary).ToList(), tournamentSession.Currency);

            // The session list is copied into a new ObservableCollection. Rows added to the
            // session later appear here only after Setup runs again.
            this.Tournaments = new ObservableCollection<LastTournamentsReportRow>(tournamentSession.Tournaments);
            this.TournamentsView = new ListCollectionView(Tournaments);
            this.TournamentsCount = Tournaments.Count;
            // Summary and WinningsData point at the same WinData object.
            this.Summary = tournamentSession.WinData;

            this.TotalRebuysCount = tournamentSession.RebuysCount;
            this.Currency = tournamentSession.Currency;
        }

        public DateTime DateStarts
        {
            get => dateStarts;
            set
            {
                dateStarts = value;
                RaisePropertyChanged();
            }
        }

        public DateTime DateEnds
        {
            get => dateEnds;
            set
            {
                dateEnds = value;
                RaisePropertyChanged();
            }
        }

        public TimeSpan Length
        {
            get => length;
            set
            {
                length = value;
                RaisePropertyChanged();
            }
        }

        public TournamentsWinData WinningsData
        {
            get => winningsData;
            set
            {
                winningsData = value;
                RaisePropertyChanged();
            }
        }

        public Currencies Currency
        {
            get => currency;
            set
            {
                currency = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<LastTournamentsReportRow> Tournaments
        {
            get => tournaments;
            set
            {
                tournaments = value;
                RaisePropertyChanged();
            }
        }

        public ListCollectionView TournamentsView
        {
            get => tournamentsView;
            set
            {
                tournamentsView = value;
                RaisePropertyChanged();
            }
        }

        public TournamentsWinData Summary
        {
            get => summary;
            set
            {
                summary = value;
                RaisePropertyChanged();
            }
        }

        public int TotalRebuysCount
        {
            get => totalRebuysCount;
            set
            {
                totalRebuysCount = value;
                RaisePropertyChanged();
            }
        }

        public int TournamentsCount
        {
            get => tournamentsCount;
            set
            {
                tournamentsCount = value;
                RaisePropertyChanged();
            }
        }

        public TournamentsWinGraphReportViewModel Graph
        {
            get => graph;
            set
            {
                graph = value;
                RaisePropertyChanged();
            }
        }

        public HandsTabsViewModel Hands
        {
            get => hands;
            set
            {
                hands = value;
                RaisePropertyChanged();
            }
        }

        public LastTournamentsReportRow SelectedTournament
        {
            get => selectedTournament;
            set
            {
                selectedTournament = value;
                RaisePropertyChanged();

                // A null selection skips rebuilding, so the previous Hands tabs stay in place.
                if (value == null)
                {
                    return;
                }

                var reportData = Psd.ReportData;
                // Keeps only hand data whose TournamentId matches the selected row's tournament.
                // When ReportData is null, a null list is passed on.
                List<ReportHandData> tournDatas = reportData == null ? (List<ReportHandData>) null : reportData.TourneysDatas.Where(x => x.TournamentId == value.TournamentInfo.Id).ToList();
                // Each selection builds a fresh HandsTabsViewModel with a new tournament big-pot
                // policy.
                Hands = new HandsTabsViewModel(tournDatas, Players, Psd, new BigPotPolicyTournaments());
            }
        }

        public bool IsRefreshRequired
        {
            get => isRefreshRequired;
            set
            {
                isRefreshRequired = value;
                RaisePropertyChanged();
            }
        }

        public System.Windows.Input.ICommand RefreshCommand { get; set; }


        #endregion

        #region Methods

        /// <summary>
        /// The flag is cleared first, so CanRefresh reports false while the rebuild runs. Setup
        /// replaces Graph, so LoadAsync is awaited on the new graph rather than the old one.
        /// </summary>
        private async void OnRefreshCommand()
        {
            this.IsRefreshRequired = false;
            this.Setup(this.Session, this.Psd, this.Players);

            if (this.Graph != null)
            {
                await this.Graph.LoadAsync();
            }
        }

        /// <summary>
        /// Ties the command's availability directly to IsRefreshRequired.
        /// </summary>
        private bool CanRefresh()
        {
            return IsRefreshRequired;
        }

        #endregion
    }

    

    /// <summary>
    /// Nothing here creates Tournaments or WinData. Callers must assign both before calling Add.
    /// </summary>
    public class TournamentSession
    {
        #region Fields

        private DateTime dateStarts;
        private DateTime dateEnds;
        private List<LastTournamentsReportRow> tournaments;
        private TournamentsWinData winData;
        private Currencies currency;
        private int rebuysCount;

        #endregion

        #region Properties

        public DateTime DateStarts
        {
            get => dateStarts;
            set => dateStarts = value;
        }

        public DateTime DateEnds
        {
            get => dateEnds;
            set => dateEnds = value;
        }

        public TimeSpan Length => DateEnds - DateStarts;

        public List<LastTournamentsReportRow> Tournaments
        {
            get => tournaments;
            set => tournaments = value;
        }

        public TournamentsWinData WinData
        {
            get => winData;
            set => winData = value;
        }

        public Currencies Currency
        {
            get => currency;
            set => currency = value;
        }

        public int RebuysCount
        {
            get => rebuysCount;
            set => rebuysCount = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the later end and the earlier start as chosen by DateTimeHelper.Max and Min. It
        /// then appends a row and adds the tournament to the running win data and rebuy total.
        /// </summary>
        public void Add(PlayerTournamentSummary summary, TournamentInfo info)
        {
            DateEnds = DateTimeHelper.Max(summary.DateEnd, DateEnds);
            DateStarts = DateTimeHelper.Min(summary.DateStart, DateStarts);

            // The row is built with the session's currency, so Currency should be set before
            // tournaments are added.
            this.Tournaments.Add(new LastTournamentsReportRow(summary, info, this.Currency));
            WinData.Add(summary, info, this.Currency);
            RebuysCount += summary.RebuysCount;
        }

        /// <summary>
        /// A hand matches when it lies inside the session's range, or outside the range by less
        /// than MaxInactiveIntervalInSession. For example, a hand played 10 minutes after DateEnds
        /// matches only when that interval exceeds 10 minutes.
        /// </summary>
        public bool OverlapsHand(Hand hand)
        {
            if (new DateRange(DateStarts, DateEnds).Contains(hand.DatePlayed))
            {
                return true;
            }

            // The comparison is strict, so a gap exactly equal to the interval does not count as
            // overlapping.
            if (hand.DatePlayed > DateEnds && hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession)
            {
                return true;
            }

            // This is the same gap test applied before the start. Any hand that reaches the final
            // return lies after DateEnds and too far from it.
            if (hand.DatePlayed < DateStarts)
            {
                return DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession;
            }

            return false;
        }

        #endregion
    }
}
