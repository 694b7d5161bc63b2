using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The data of a statistic's postflop diagram: each hand under every hand strength group it
    /// hit, once per board group.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)] public List<PostflopCellHandData> PostflopDiagramData = new List<PostflopCellHandData>();

        public List<PostflopCellHandData> HandsIds => PostflopDiagramData;

        /// <summary>
        /// Adds the hand under each hit group, once per hit board group (board group 0 without
        /// any). With insert false entries already there are not added again.
        /// </summary>
        public void AddHand(int handId, IEnumerable<int> hitedGroups, bool insert, bool isVsHero, IEnumerable<byte> hitedBoardGroups, ushort dateHash, int betSizingId, double actionProfit)
        {
            var boardGroups = hitedBoardGroups?.Select(x => (int)x).ToList();
            if (boardGroups == null || boardGroups.Count == 0)
                boardGroups = new List<int> { 0 };

            foreach (var group in hitedGroups ?? Enumerable.Empty<int>())
            {
                foreach (var boardGroup in boardGroups)
                {
                    if (!insert && PostflopDiagramData.Any(x => x.HandId == handId && x.GroupId == group && x.BoardGroupId == boardGroup && x.BetSizingId == betSizingId))
                        continue;
                    PostflopDiagramData.Add(new PostflopCellHandData
                    {
                        HandId = handId,
                        GroupId = group,
                        BoardGroupId = boardGroup,
                        BetSizingId = betSizingId,
                        IsVsHero = isVsHero,
                        DateHash = dateHash,
                        ActionProfit = (float)actionProfit
                    });
                }
            }
        }

        public bool IsEmpty()
        {
            return PostflopDiagramData.Count == 0;
        }

        /// <summary>
        /// The cells of the groups, each with the hands that pass the filter (all when null),
        /// newest first when sorted; a hand is listed once per cell.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupIds, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true)
        {
            var proxy = new PostflopDiagramDataProxy();
            foreach (var groupId in groupIds.Distinct())
            {
                var hands = PostflopDiagramData.Where(x => x.GroupId == groupId && (handFilter == null || handFilter(x))).ToList();
                if (toSort)
                    hands = hands.OrderByDescending(x => x.DateHash).ThenByDescending(x => x.HandId).ToList();

                var byHand = hands.GroupBy(x => x.HandId).Select(x => x.First()).ToList();
                proxy.Cells[groupId] = new PostflopCellDataProxy
                {
                    GroupId = groupId,
                    ListHitedHandsIds = byHand.Select(x => x.HandId).ToList(),
                    ActionProfitAverage = byHand.Count == 0 ? 0 : byHand.Average(x => x.ActionProfit)
                };
            }
            return proxy;
        }

        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight other)
        {
            PostflopDiagramData.AddRange(other.PostflopDiagramData);
            return this;
        }

        public PostflopDiagramDataMemoryLight Clone()
        {
            // Entries are never changed once added, so the copy may share them.
            return new PostflopDiagramDataMemoryLight { PostflopDiagramData = PostflopDiagramData.ToList() };
        }
    }
}
