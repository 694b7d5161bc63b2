/*
 * A single callback that receives the new ReportFilter when it changes.
 */
namespace ZenreVex.DataView
{
    public interface IReportFilterChangedObserver
    {
        void OnReportFilterChanged(ReportFilter reportFilter);
    }
}
