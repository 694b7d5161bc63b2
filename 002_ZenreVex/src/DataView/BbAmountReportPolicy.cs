/*
 * Groups report hands by their big blind amount, read in dollars or chips.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BbAmountReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.BbAmountInDollarsOrChips;
        }
    }
}
