using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hands of a session or report row in three tabs, latest first: all hands, the big pots
    /// won and the big pots lost (by the given policy, or by pot size when none is given). Hands
    /// without a stored id cannot be shown and are left out.
    /// </summary>
    public class HandsTabsViewModel : ObservableObject
    {
        public HandsTabsViewModel(List<ReportHandData> handDatas, IPlayersProvider players, PlayersStatisticsData psd, IBigPotPolicy bigPotPolicy)
        {
            IBigPotPolicy policy = bigPotPolicy ?? new BitPotPolicyByPotSize();
            List<ReportHandData> latestFirst = (handDatas ?? new List<ReportHandData>())
                .Where(x => x.HandId != 0)
                .OrderByDescending(x => x.Date)
                .ToList();

            Tabs = new List<HandsTabViewModel>
            {
                new HandsTabViewModel(Properties.Common.All, latestFirst, players),
                new HandsTabViewModel(Properties.Common.BigWins, latestFirst.Where(policy.IsBigWin), players),
                new HandsTabViewModel(Properties.Common.BigLosses, latestFirst.Where(policy.IsBigLoss), players)
            };
        }

        public List<HandsTabViewModel> Tabs { get; }
    }

    /// <summary>
    /// One tab of hands; its hands load from the database when its view is loaded.
    /// </summary>
    public class HandsTabViewModel : ObservableObject
    {
        private bool isSelected;

        public HandsTabViewModel(string header, IEnumerable<ReportHandData> handDatas, IPlayersProvider players)
        {
            List<int> handsIds = handDatas.Select(x => x.HandId).ToList();
            Header = header;
            HandsCount = handsIds.Count;
            Hands = new DelayedLoadingHandsViewModel(handsIds, players);
        }

        public string Header { get; }

        public int HandsCount { get; }

        public DelayedLoadingHandsViewModel Hands { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
