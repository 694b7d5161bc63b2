using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A statistic worked out by an expression over the values of filters.
    /// </summary>
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression Expression = new StatisticalExpression();

        public bool DependsOnBoard()
        {
            return (Expression?.FiltersIds ?? new List<int>()).Any(x => x.GetFilter()?.DependsOnBoard() == true);
        }

        public bool DependsOnHoleCardsPs()
        {
            return (Expression?.FiltersIds ?? new List<int>()).Any(x => x.GetFilter()?.DependsOnHoleCardsPs() == true);
        }
    }
}
