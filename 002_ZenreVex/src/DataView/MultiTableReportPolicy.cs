using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row per number of tables played at once: a hand counts the tables with a hand less than
    /// HandsFlowHelper.MaxHandInterval before it, its own included. The hands must be passed in the
    /// order they were played.
    /// </summary>
    public class MultiTableReportPolicy : IReportGroupPolicy
    {
        private readonly Dictionary<int, System.DateTime> tablesLastHand = new Dictionary<int, System.DateTime>();

        public object GetGroup(ReportHandData reportHandData)
        {
            tablesLastHand.AddOrSet(reportHandData.TableNameMask, reportHandData.Date);
            return tablesLastHand.Values.Count(x => reportHandData.Date - x < HandsFlowHelper.MaxHandInterval);
        }
    }
}
