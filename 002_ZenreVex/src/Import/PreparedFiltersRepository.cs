/*
 * Builds the filter proxies for a game type, and the converted filter groups, from the loaded
 * repositories on first request. It then hands back the cached lists until any filter or group is
 * saved or deleted, which empties both caches. One lock covers building, reading and clearing, so
 * import threads and the resetting events can run together.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The loaded filters and filter groups, made ready for building statistics and kept per game
    /// type until a filter or group is saved or deleted.
    /// </summary>
    public class PreparedFiltersRepository
    {
        /// <summary>
        /// Keyed by game type; a null game type is looked up as a new GameType().
        /// </summary>
        private readonly Dictionary<GameType, List<FilterCheckProxy>> filters = new Dictionary<GameType, List<FilterCheckProxy>>();
        private List<FilterGroupProxy> groups;
        private readonly object sync = new object();

        public PreparedFiltersRepository()
        {
            // Subscribed with strong references, so the resets keep arriving without anything else
            // holding the subscriptions.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => Reset(), true);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Filter>>().Subscribe(x => Reset(), true);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<FilterGroup>>().Subscribe(x => Reset(), true);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<FilterGroup>>().Subscribe(x => Reset(), true);
        }

        /// <summary>
        /// Every loaded filter but those whose hidden big blind limit (a pack's MaxBb) is below the
        /// cash game type's smallest big blind.
        /// </summary>
        public IEnumerable<FilterCheckProxy> GetFiltersToImport(GameType gameType)
        {
            lock (sync)
            {
                GameType key = gameType ?? new GameType();
                if (!filters.TryGetValue(key, out List<FilterCheckProxy> list))
                {
                    var provider = Workflow.Get<FilterCheckProxyProvider>();
                    // A missing repository gives an empty list, which is cached like any other.
                    list = (Workflow.Get<Repository<Filter>>()?.ListObjects ?? new List<Filter>())
                        .Where(x => IsForGameType(x, key))
                        .Select(x => provider.GetProxyReference(x.Id))
                        .ToList();
                    filters.Add(key, list);
                }
                // The cached list itself is returned; after a reset, callers still holding it keep
                // the old proxies.
                return list;
            }
        }

        public IEnumerable<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
        {
            lock (sync)
            {
                // Groups are not split by game type: one list serves every call.
                if (groups == null)
                {
                    var converter = new FilterGroupProxyConverter();
                    groups = (Workflow.Get<Repository<FilterGroup>>()?.ListObjects ?? new List<FilterGroup>())
                        .Select(converter.Convert)
                        .ToList();
                }
                return groups;
            }
        }

        private static bool IsForGameType(Filter filter, GameType gameType)
        {
            // Tourneys pass, and so do filters without hand options or MaxBb and game types
            // without a big blind range. Otherwise, with a range starting at 0.5, a filter with
            // MaxBb 0.5 is kept (the 1e-9 absorbs rounding) and one with MaxBb 0.25 is dropped.
            return gameType.IsTourney || filter.HandOptions == null || gameType.BBAmountRange == null
                   || !filter.HandOptions.TryGetValue(HandOptionParameters.MaxBb, out double maxBb)
                   || gameType.BBAmountRange.Left <= maxBb + 1e-9;
        }

        private void Reset()
        {
            lock (sync)
            {
                filters.Clear();
                groups = null;
            }
        }
    }
}
