using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.Common.Expression
{
    /// <summary>
    /// The values the filters of a statistical expression take in a player's statistics of one
    /// game type: the percentage of cases among the filter's opportunities. A filter without
    /// opportunities has no value.
    /// </summary>
    public static class FilterValues
    {
        public static Dictionary<int, double> Get(IEnumerable<int> filterIds, GameTypeStatData data)
        {
            var values = new Dictionary<int, double>();
            foreach (int id in filterIds)
            {
                StatData stat = data?.GetStatData(id);
                if (stat != null && stat.Opportunities > 0)
                    values[id] = stat.Cases * 100.0 / stat.Opportunities;
            }
            return values;
        }
    }
}
