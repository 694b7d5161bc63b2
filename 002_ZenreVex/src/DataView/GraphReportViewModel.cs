/*
 * Builds the win graph for the graphs report. Update filters the shared statistics' tournament or
 * cash hands by the configured report filter and the date dialog's range on a background task. It
 * then loads a WinGraphReportViewModel on that task and publishes it through WinGraph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class GraphReportViewModel : ReportViewModel
    {
        private WinGraphReportViewModel m_winGraph;

        public WinGraphReportViewModel WinGraph
        {
            get { return m_winGraph; }
            set
            {
                m_winGraph = value;
                RaisePropertyChanged("WinGraph");
            }
        }

        public GraphReportViewModel(bool isTourney, PlayersStatisticsData psd = null)
          : base(ReportTypes.Graphs, isTourney, psd)
        {
        }

        /// <summary>
        /// Async void, so callers cannot await it or observe its exceptions. With no report data
        /// it shows no graph and returns without touching the update flags.
        /// </summary>
        public async override void Update()
        {
            if (Psd == null || Psd.ReportData == null)
            {
                WinGraph = null;
                return;
            }

            // IsUpdated is cleared before IsUpdating is set, and the order is reversed at the end,
            // so this method never leaves both flags true at once.
            IsUpdated = false;
            IsUpdating = true;

            CancellationTokenSource = new System.Threading.CancellationTokenSource();

            ReportFilter reportFilter = ConfigReports.I.GetReportFilter(Type, IsTourney);

            // Tournaments test the whole filter, while cash games test only its hand data part.
            bool isFilterHitsAllHands = IsTourney ?
                reportFilter.HitsAllHands() :
                reportFilter.ReportHandDataFilter.HitsAllHands();
            // The helper is built only when the filter can exclude hands; the short-circuit in the
            // Where clause below keeps the null helper from being called.
            ReportFilterHelper reportFilterHelper = isFilterHitsAllHands ?
                null :
                new ReportFilterHelper(reportFilter, IsTourney, Psd);

            ReportDateRange dateRange = DateRangeDialog.GetModel();

            WinGraphReportViewModel winGraph = await Task.Factory.StartNew(() =>
            {
                List<ReportHandData> reportHandDatas;

                // The lock covers only filtering the sorted set into a list, so building and
                // loading the graph runs outside it.
                lock (Psd)
                {
                    SortedSet<ReportHandData> handDatas = IsTourney ?
                        Psd.ReportData.TourneysDatas :
                        Psd.ReportData.CashDatas;

                    reportHandDatas = handDatas
                        .Where(x => (isFilterHitsAllHands || reportFilterHelper.ProcessReportHandData(x))
                            && dateRange.Hits(x.Date))
                        .ToList();
                }

                WinGraphReportViewModel graph = new WinGraphReportViewModel(reportHandDatas);
                graph.Load();
                return graph;
            });

            WinGraph = winGraph;

            IsUpdating = false;
            IsUpdated = true;
        }
    }
}
