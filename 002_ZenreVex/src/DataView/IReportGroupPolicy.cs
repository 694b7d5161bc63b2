using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Decides the row of a report a hand falls into: hands with equal groups share a row, and the
    /// group is the row's title.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
