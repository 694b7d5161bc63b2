/*
 * Presents one cash session for binding: its start and end times, their difference, its winnings,
 * a win graph and hand tabs, with each setter raising a change notice. Init fills all of these
 * from the session and is called by both the constructor and Refresh, so a refresh replaces the
 * graph and hand tabs with new objects. The refresh command is enabled only while
 * IsRefreshRequired is true, and within this class the graph's LoadAsync is awaited only from
 * Refresh.
 */
using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class CashSessionViewModel : ObservableObject
    {
        private DateTime _dateStarts;
        private DateTime _dateEnds;
        private TimeSpan _length;
        private WinningsData _winningsData;
        private WinGraphReportViewModel _graph;
        private HandsTabsViewModel _hands;
        private bool _isRefreshRequired;

        public IPlayersProvider Players { get; private set; }

        public CashSession CashSession { get; private set; }

        public CashSessionViewModel(CashSession cashSession, IPlayersProvider players)
        {
            Players = players;
            Init(cashSession, players);
            RefreshCommand = new RelayCommand(Refresh, CanRefresh);
        }

        private void Init(CashSession session, IPlayersProvider players)
        {
            CashSession = session;
            Graph = new WinGraphReportViewModel(session.HandDatas);
            DateStarts = session.DateStarts;
            DateEnds = session.DateEnds;
            WinningsData = session.WinningsData;
            // The length is derived, not read: a session from 12:00 to 14:30 gives a Length of
            // 2:30:00.
            Length = session.DateEnds - session.DateStarts;
            // The hand tabs get a cloned list of hands, while the graph above takes the session's
            // own HandDatas.
            Hands = new HandsTabsViewModel(session.HandDatasCloned(), players, null, null);
        }

        public DateTime DateStarts
        {
            get => _dateStarts;
            set
            {
                _dateStarts = value;
                RaisePropertyChanged(nameof(DateStarts));
            }
        }

        public DateTime DateEnds
        {
            get => _dateEnds;
            set
            {
                _dateEnds = value;
                RaisePropertyChanged(nameof(DateEnds));
            }
        }

        public TimeSpan Length
        {
            get => _length;
            set
            {
                _length = value;
                RaisePropertyChanged(nameof(Length));
            }
        }

        public WinningsData WinningsData
        {
            get => _winningsData;
            set
            {
                _winningsData = value;
                RaisePropertyChanged(nameof(WinningsData));
            }
        }

        public WinGraphReportViewModel Graph
        {
            get => _graph;
            set
            {
                _graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        public HandsTabsViewModel Hands
        {
            get => _hands;
            set
            {
                _hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        /// <summary>
        /// This flag is set from outside this class, and it is the only condition that CanRefresh
        /// checks.
        /// </summary>
        public bool IsRefreshRequired
        {
            get => _isRefreshRequired;
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged(nameof(IsRefreshRequired));
            }
        }

        public ICommand RefreshCommand { get; set; }


        private async void Refresh()
        {
            // The flag is cleared first, so CanRefresh reports false while the reload runs.
            IsRefreshRequired = false;
            Init(CashSession, Players);
            // This awaits the graph instance that Init has just created, not the one shown before
            // the refresh.
            await Graph.LoadAsync();
        }

        private bool CanRefresh() => IsRefreshRequired;
    }
}
