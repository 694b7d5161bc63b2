/*
 * Groups report hands by their exact recorded position, with no seats merged.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class PositionsFullRingReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Position;
        }
    }
}
