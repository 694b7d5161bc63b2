using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hands of a list of stored hand ids that are loaded so far (DelayedLoadingHandsViewModel
    /// adds them in batches); it starts empty and knows how many ids there are in all.
    /// </summary>
    public class DelayedLoadingHandsCollection : ObservableCollection<HandInTabsData>
    {
        public IReadOnlyList<int> HandsIds { get; }
        public IPlayersProvider Players { get; }

        public int TotalCount => HandsIds.Count;

        public DelayedLoadingHandsCollection(List<int> handsIds, IPlayersProvider players)
        {
            HandsIds = handsIds ?? new List<int>();
            Players = players;
        }
    }
}
