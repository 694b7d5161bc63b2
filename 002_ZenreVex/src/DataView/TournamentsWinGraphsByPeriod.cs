/*
 * Builds a tab control of tournament win graphs for all time and for the last six, three and one
 * months. A background task sorts summaries into four lists by age. A dispatched continuation then
 * styles the control and adds one report tab per non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class TournamentsWinGraphsByPeriod : MaterialTabControl
    {
        /// <summary>
        /// Lazy defers the resource lookup to the first SetUpAllPeriodGraphs call, which runs on
        /// the UI thread. FindResource throws if the key is missing.
        /// </summary>
        private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        /// <summary>
        /// The lists overlap: a summary goes into every period it falls within, so a 20-day-old
        /// summary sits in all four.
        /// </summary>
        private List<PlayerTournamentSummary> _summaries_6m = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _summaries_3m = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _summaries_1m = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _summaries_All = new List<PlayerTournamentSummary>();

        /// <summary>
        /// The summaries are sorted into periods off the UI thread; the tabs follow on it.
        /// </summary>
        public TournamentsWinGraphsByPeriod(PlayerTournamentSummaries playerTournamentSummaries)
        {
            // ContinueWith is given no options here, so the continuation runs even if the task
            // faults, and the tabs are then built from whatever the lists hold.
            System.Threading.Tasks.Task.Run(() => UpdateTournamentsWinGraph(playerTournamentSummaries))
                .ContinueWith(OuterZone_TaskCompletedAsync_UpdateUi);
        }
      
        private void UpdateTournamentsWinGraph(PlayerTournamentSummaries playerTournamentSummaries)
        {
            foreach (var playerTournamentSummary in playerTournamentSummaries.GetAllSummaries())
            {
                // Age is measured in fractional days against the local clock at loop time, not by
                // calendar months.
                var diffDays = (DateTime.Now - playerTournamentSummary.DateStart).TotalDays;
                // The thresholds are strict: a summary 181.9 days old is included, but one exactly
                // 182.0 days old is not.
                if (diffDays < 182)
                {
                    _summaries_6m.Add(playerTournamentSummary);
                }
                if (diffDays < 92)
                {
                    _summaries_3m.Add(playerTournamentSummary);
                }
                if (diffDays < 31)
                {
                    _summaries_1m.Add(playerTournamentSummary);
                }
                // Every summary lands here. A future DateStart gives a negative difference, so
                // that summary also fills the other three lists.
                _summaries_All.Add(playerTournamentSummary);
            }
        }

        private void SetUpAllPeriodGraphs()
        {
            base.Background = "#2c2c2c".ToBrush();
            base.Style = ManualPopupStyle.Value;

            base.MinWidth = 800;
            base.MinHeight = 600;

            // Tabs are added in the fixed order all, six, three, one month. An empty period gets
            // no tab, so with no summaries the control has no tabs.
            if (_summaries_All.Count > 0)
            {
                var viewModel_All = new TournamentsWinGraphReportViewModel(_summaries_All, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem
                {
                    Header = Properties.Common.AllTime,
                    Content = new LoadingControl {Content = new TournamentsWinGraphReportView { DataContext = viewModel_All }, IRequireLoad = viewModel_All }.WithMargin(20, 20, 20, 20),
                });
            }
            if (_summaries_6m.Count > 0)
            {
                var viewModel_6m = new TournamentsWinGraphReportViewModel(_summaries_6m, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem
                {
                    Header = Properties.Common.SixMonths,
                    Content = new LoadingControl { Content = new TournamentsWinGraphReportView { DataContext = viewModel_6m }, IRequireLoad = viewModel_6m }.WithMargin(20, 20, 20, 20),
                });
            }
            if (_summaries_3m.Count > 0)
            {
                var viewModel_3m = new TournamentsWinGraphReportViewModel(_summaries_3m, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem
                {
                    Header = Properties.Common.ThreeMonths,
                    Content = new LoadingControl { Content = new TournamentsWinGraphReportView { DataContext = viewModel_3m }, IRequireLoad = viewModel_3m }.WithMargin(20, 20, 20, 20),
                });
            }
            if (_summaries_1m.Count > 0)
            {
                var viewModel_1m = new TournamentsWinGraphReportViewModel(_summaries_1m, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem
                {
                    Header = Properties.Common.LastMonth,
                    Content = new LoadingControl { Content = new TournamentsWinGraphReportView { DataContext = viewModel_1m }, IRequireLoad = viewModel_1m }.WithMargin(20, 20, 20, 20),
                });
            }
        }

        /// <summary>
        /// Hands SetUpAllPeriodGraphs to DispatcherHelper at Normal priority. The finished task,
        /// including any exception it holds, is not examined.
        /// </summary>
        private System.Windows.Threading.DispatcherOperation OuterZone_TaskCompletedAsync_UpdateUi(System.Threading.Tasks.Task arg1)
        {
            return DispatcherHelper.Invoke(SetUpAllPeriodGraphs, System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
}
