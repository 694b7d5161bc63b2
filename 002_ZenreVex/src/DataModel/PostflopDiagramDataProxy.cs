using System.Collections.Generic;
using System.Linq;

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
    }
}
