/*
 * A single callback that receives the new ReportHandDataFilter when it changes.
 */
namespace ZenreVex.DataView
{
    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }
}
