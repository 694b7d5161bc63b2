/*
 * Builds the cash-game session list from report data and keeps it current as hands are
 * auto-imported. GetSessions keeps only cash entries inside the report date range, groups them
 * with SessionsHelper, wraps each group for display and puts the latest start first. Selecting a
 * session loads its graph, selects a hand tab if none is selected, and refreshes the session if it
 * was flagged. An auto-imported hand is either merged into an overlapping session, which is then
 * flagged for refresh, or queued to the dispatcher as a new session. Both paths lock LockObject,
 * so a rebuild and a merge never run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class CashSessionsViewModel : SessionsViewModel<CashSessionViewModel, SessionsSummary>
    {
        /// <summary>
        /// Public field; while it is null, auto-imported hands are ignored.
        /// </summary>
        public IPlayersProvider Players;

        /// <summary>
        /// Used only to compute base stats for a session created from a single auto-imported hand.
        /// </summary>
        private PlayersBaseStatsRepository mPlayersBaseStatsRepository;

        /// <summary>
        /// Hands the automatic import stores are added to the sessions shown.
        /// </summary>
        public CashSessionsViewModel()
        {
            mPlayersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IEnumerable<CashSessionViewModel> GetSessions(PlayersStatisticsData psd, out SessionsSummary summary)
        {
            if (psd == null)
            {
                throw new ArgumentNullException("psd");
            }

            // Locks LockObject before psd, so the report data cannot change while sessions are
            // grouped.
            lock (LockObject)
            {
                lock (psd)
                {
                    // With no cash data, Load receives an empty list and a null summary and so
                    // marks the view empty.
                    if (psd.ReportData?.CashDatas == null)
                    {
                        summary = null;
                        return new List<CashSessionViewModel>();
                    }

                    List<CashSessionViewModel> sessions = SessionsHelper
                        .GetSessions(psd.ReportData.CashDatas.Where(x => ReportDateRange.Hits(x.Date)), out summary)
                        .Select(x => new CashSessionViewModel(x, Players))
                        .ToList();

                    // Keying on negated start ticks puts later sessions first: a session starting
                    // an hour after another gets a smaller key.
                    return sessions.SortBy(x => -x.DateStarts.Ticks);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async void OnSelectedSessionChanged(CashSessionViewModel selectedSession)
        {
            if (selectedSession == null)
            {
                return;
            }

            if (selectedSession.Graph == null)
            {
                return;
            }

            // Waits for the graph to load before touching the hand tabs.
            await (selectedSession.Graph?.LoadAsync() ?? Task.CompletedTask);

            if (selectedSession.Hands.Tabs.All(x => !x.IsSelected))
            {
                selectedSession.Hands.Tabs.First().IsSelected = true;
            }

            // The flag is set by OnHandAutoImported, so merged hands are rendered only when their
            // session is selected.
            if (selectedSession.IsRefreshRequired)
            {
                selectedSession.RefreshCommand.Execute(null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandAutoImported(Hand hand)
        {
            // Tournament hands, hands outside the report range and hands before a player is chosen
            // never touch the session list.
            if (hand.IsTourney || !ReportDateRange.Hits(hand.DatePlayed) || Players == null)
            {
                return;
            }

            // The first provided player seated in the hand is the one the hand is credited to; if
            // none is seated, the hand is skipped.
            NicknameRoom player = Players.GetPlayers().FirstOrDefault(x => hand.GetPlayer(x.Nickname) != null);
            if (object.Equals(player, default(NicknameRoom)))
            {
                return;
            }

            // Blocks until any running Load has published its collection, so the hand lands in the
            // current Sessions.
            WaitWhileLoading();

            lock (LockObject)
            {
                // The hand goes into the first session whose time span overlaps it.
                CashSessionViewModel session = Sessions.FirstOrDefault(x => x.CashSession.OverlapsHand(hand));
                if (session != null)
                {
                    session.CashSession.Add(hand, player);
                    if (!session.IsRefreshRequired)
                    {
                        session.IsRefreshRequired = true;
                    }
                }
                else
                {
                    // Sessions is a bound ObservableCollection, so the new session is added
                    // through the dispatcher at Background priority.
                    DispatcherHelper.Invoke(() =>
                    {
                        ReportHandData handData = ReportHandData.FromHand(hand, hand.GetPlayer(player.Nickname), hand.IdInDatabase, mPlayersBaseStatsRepository);
                        Sessions.Add(new CashSessionViewModel(new CashSession(handData), Players));
                    }, DispatcherPriority.Background);
                }
            }
        }
    }
}
