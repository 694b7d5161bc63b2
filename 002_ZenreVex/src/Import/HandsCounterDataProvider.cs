/*
 * A filter is counted only once GetHandsCount has asked for it. The handler then checks each
 * auto-imported hand against every filter asked for. The counts dictionary is the state both sides
 * share, always under its own lock.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Counts, for the hands counters shown, each player's auto-imported hands that are cases of
    /// the counter's filter since the program started, and publishes HandsCounterValueChanged
    /// with each new count.
    /// </summary>
    public class HandsCounterDataProvider
    {
        private readonly Dictionary<int, Dictionary<NicknameRoom, int>> counts = new Dictionary<int, Dictionary<NicknameRoom, int>>();

        public HandsCounterDataProvider()
        {
            // Passing true keeps a strong reference to the handler, so the subscription lasts as
            // long as the event aggregator.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, true);
        }

        /// <summary>
        /// The player's count of the counter; from now on the counter is followed.
        /// </summary>
        public int GetHandsCount(int counterFilterId, NicknameRoom player)
        {
            lock (counts)
            {
                // The empty entry registers the filter, so later hands are counted for it even
                // though this call returns 0.
                if (!counts.TryGetValue(counterFilterId, out Dictionary<NicknameRoom, int> players))
                    counts.Add(counterFilterId, players = new Dictionary<NicknameRoom, int>());
                return players.TryGetValue(player, out int count) ? count : 0;
            }
        }

        private void OnHandAutoImported(Hand hand)
        {
            List<int> filterIds;
            // Keys are copied under the lock so the hand analysis runs outside it; a filter
            // registered during that run is counted from the next hand on.
            lock (counts)
                filterIds = counts.Keys.ToList();
            if (filterIds.Count == 0)
                return;

            var analyzer = new HandAnalyzer(hand);
            FilterCheckProxyProvider provider = Workflow.Get<FilterCheckProxyProvider>();
            foreach (int filterId in filterIds)
            {
                FilterCheckProxy proxy = provider?.GetProxy(filterId);
                if (proxy == null)
                    continue;

                foreach (string nickname in analyzer.CheckCases(proxy))
                {
                    NicknameRoom player = nickname.ToNicknameRoom(hand.Room);
                    int count;
                    lock (counts)
                    {
                        // The indexer cannot miss here, because entries are only ever added and
                        // never removed.
                        Dictionary<NicknameRoom, int> players = counts[filterId];
                        players[player] = count = (players.TryGetValue(player, out int old) ? old : 0) + 1;
                    }

                    // Published after the lock is released, carrying the value set inside it; for
                    // example, a player's third case of filter 7 sends NewHandsCount 3.
                    Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs
                    {
                        CounterFilterId = filterId,
                        Player = player,
                        NewHandsCount = count
                    });
                }
            }
        }
    }
}
