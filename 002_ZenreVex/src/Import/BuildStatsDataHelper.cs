using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// What a hand gives the statistics of each of its players.
    /// </summary>
    public class BuildStatsHandData
    {
        public List<PlayerCheckData> PlayerDatas = new List<PlayerCheckData>();
    }

    /// <summary>
    /// Works out which filters a hand is an opportunity or a case of for each player, with the
    /// bet sizings of the hit action and the hand strength and board groups it fell into.
    /// </summary>
    public class BuildStatsDataHelper
    {
        /// <summary>
        /// Every player of the hand gets an entry, also without any filter hit; null for a hand
        /// without players.
        /// </summary>
        public BuildStatsHandData GetBuildStatsHandData(Hand hand, IEnumerable<FilterGroupProxy> filterGroupProxies, IEnumerable<FilterCheckProxy> filterCheckProxies)
        {
            if (hand.Players == null || hand.Players.Count == 0)
                return null;

            var analyzer = new HandAnalyzer(hand, new ActionHitsRanges());
            Dictionary<int, FilterGroupProxy> groups = (filterGroupProxies ?? Enumerable.Empty<FilterGroupProxy>())
                .Where(x => x.FilterGroup != null).GroupBy(x => x.FilterGroup.Id).ToDictionary(x => x.Key, x => x.First());
            List<FilterCheckProxy> filters = filterCheckProxies.Where(x => x.BaseFilter != null).ToList();

            var result = new BuildStatsHandData();
            foreach (PlayerInHand player in hand.Players)
            {
                var playerData = new PlayerCheckData { Player = player.Nickname.ToNicknameRoom(hand.Room) };
                foreach (FilterCheckProxy filter in filters)
                {
                    CheckFilterData data = analyzer.Check(filter, player);
                    if (!data.HitCaseOpp.Opp)
                        continue;

                    if (data.HitedAction != null)
                        data.BetSizingData = filter.BaseFilter.GetBetSizingOptions().Select(x => new BetSizingCheckData
                        {
                            Id = x.IdShort,
                            BetSizingOption = x,
                            Case = BetSizingHelper.ActionHitCase(data.HitedAction, x, player),
                            Opp = BetSizingHelper.ActionHitOpp(data.HitedAction, x, player, hand)
                        }).ToList();

                    if (player.IsCardsKnown && filter.BaseFilter.GetPostflopGroupsIds().Count > 0)
                        data.HitedGroups = GetGroups(filter.BaseFilter.GetPostflopGroupsIds(), groups, analyzer, player).Select(x => x.FilterGroup.Id).ToList();

                    if (filter.BaseFilter.GetBoardGroupIds().Count > 0)
                        data.HitedBoardGroups = GetGroups(filter.BaseFilter.GetBoardGroupIds(), groups, analyzer, player).Select(x => x.ShortId).ToList();

                    playerData.FilterDatas[filter.BaseFilter.Id] = data;
                }
                result.PlayerDatas.Add(playerData);
            }

            return result;
        }

        private static IEnumerable<FilterGroupProxy> GetGroups(List<int> ids, Dictionary<int, FilterGroupProxy> groups, HandAnalyzer analyzer, PlayerInHand player)
        {
            foreach (int id in ids)
            {
                if (groups.TryGetValue(id, out FilterGroupProxy group) && analyzer.HitsHandStrength(group.FilterCheckProxy, player))
                    yield return group;
            }
        }
    }
}
