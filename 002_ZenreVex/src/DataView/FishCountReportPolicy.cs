/*
 * Groups report hands by the fish count recorded on each hand.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class FishCountReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.FishCount;
        }
    }
}
