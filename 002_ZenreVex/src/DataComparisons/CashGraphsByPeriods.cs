using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace ZenreVex.DataComparisons
{
    /// <summary>
    /// Tab control with one cash win graph tab per period (all time, six, three months, last
    /// month) that has at least one hand, as TournamentsWinGraphsByPeriod does for tournaments.
    /// </summary>
    public class CashGraphsByPeriods : MaterialTabControl
    {
        private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        /// <summary>
        /// The hands are sorted into periods off the UI thread; the tabs follow on it.
        /// </summary>
        public CashGraphsByPeriods(PlayerReportData reportData)
        {
            Task.Run(() => GetPeriods(reportData)).ContinueWith(t => DispatcherHelper.Invoke(() => SetUpPeriodGraphs(t.Result), System.Windows.Threading.DispatcherPriority.Normal));
        }

        /// <summary>
        /// Periods nest and are measured in days from now, as the tournament graphs' are.
        /// </summary>
        private static List<Tuple<string, List<ReportHandData>>> GetPeriods(PlayerReportData reportData)
        {
            List<ReportHandData> all;
            lock (reportData.LockObject)
                all = reportData.CashDatas.ToList();

            List<ReportHandData> Within(int days) => all.Where(x => (DateTime.Now - x.Date).TotalDays < days).ToList();

            return new List<Tuple<string, List<ReportHandData>>>
            {
                Tuple.Create(Properties.Common.AllTime, all),
                Tuple.Create(Properties.Common.SixMonths, Within(182)),
                Tuple.Create(Properties.Common.ThreeMonths, Within(92)),
                Tuple.Create(Properties.Common.LastMonth, Within(31))
            };
        }

        private void SetUpPeriodGraphs(List<Tuple<string, List<ReportHandData>>> periods)
        {
            Background = "#2c2c2c".ToBrush();
            Style = ManualPopupStyle.Value;

            MinWidth = 800;
            MinHeight = 600;

            foreach (Tuple<string, List<ReportHandData>> period in periods.Where(x => x.Item2.Count > 0))
            {
                var viewModel = new WinGraphReportViewModel(period.Item2);
                Items.Add(new TabItem
                {
                    Header = period.Item1,
                    Content = new LoadingControl { Content = new WinGraphReportView { DataContext = viewModel }, IRequireLoad = viewModel }.WithMargin(20, 20, 20, 20)
                });
            }
        }
    }
}
