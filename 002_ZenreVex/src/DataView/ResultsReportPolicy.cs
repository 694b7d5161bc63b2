using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row per game type (limit, table size, blinds, zoom, cap), as ResultsReportSorter orders
    /// them.
    /// </summary>
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }
    }
}
