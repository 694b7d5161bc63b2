using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A view of a statistic's postflop diagram: the hands of the asked groups, cell by cell.
    /// </summary>
    public class PostflopDiagramDataProxy
    {
        public StatData StatData;

        public Dictionary<int, PostflopCellDataProxy> Cells = new Dictionary<int, PostflopCellDataProxy>();

        /// <summary>
        /// Hands in the diagram, each counted once however many groups it hit.
        /// </summary>
        public int TotalHands => Cells.Values.SelectMany(x => x.ListHitedHandsIds).Distinct().Count();

        public PostflopCellDataProxy GetCellDataProxy(int groupId)
        {
            return Cells.TryGetValue(groupId, out var cell) ? cell : null;
        }

        /// <summary>
        /// Every hand of the diagram with the group it hit, group by group.
        /// </summary>
        public IEnumerable<HandGrouped> GetAllHandsGrouped()
        {
            return GetHandsGrouped(int.MaxValue);
        }

        /// <summary>
        /// The first hands of each group (the newest when the proxy is sorted), at most
        /// handsPerGroup of them, with their group.
        /// </summary>
        public IEnumerable<HandGrouped> GetHandsGrouped(int handsPerGroup)
        {
            foreach (PostflopCellDataProxy cell in Cells.Values)
            {
                FilterGroup group = cell.GroupId.GetEntity<FilterGroup>();
                foreach (Hand hand in cell.ListHitedHandsIds.Take(handsPerGroup).ToHandsFromDatabase(true, false))
                    yield return new HandGrouped { Hand = hand, Group = group };
            }
        }
    }
}
