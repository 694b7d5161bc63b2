using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of one group of the postflop diagram and their mean profit.
    /// </summary>
    public class PostflopCellDataProxy
    {
        public int GroupId;
        public List<int> ListHitedHandsIds = new List<int>();
        public double ActionProfitAverage;
    }
}
