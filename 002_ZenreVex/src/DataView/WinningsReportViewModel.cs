using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report page of the player's hands grouped into rows by a policy (position, room, game
    /// type, stack size ...), each row with its winnings; hands the policy puts in no group are
    /// left out. Rows are ordered by the sorter when the report has one, otherwise by their
    /// titles.
    /// </summary>
    public class WinningsReportViewModel : ReportViewModel
    {
        private readonly Func<IReportGroupPolicy> createPolicy;
        private List<WinningsReportRow> rows;

        /// <summary>
        /// A policy is created for each update, since one may follow the hands it has seen.
        /// </summary>
        public WinningsReportViewModel(ReportTypes type, bool isTourney, Func<IReportGroupPolicy> createPolicy,
            ICustomSorter sorter = null, IReportRowTitleConverter titleConverter = null, PlayersStatisticsData psd = null)
            : base(type, isTourney, psd)
        {
            this.createPolicy = createPolicy;
            Sorter = sorter;
            TitleConverter = titleConverter;
            ShowHandsCommand = new RelayCommand<WinningsReportRow>(ShowHands);
        }

        /// <summary>
        /// Opens the hands of a row in a window of hand tabs.
        /// </summary>
        public ICommand ShowHandsCommand { get; }

        public ICustomSorter Sorter { get; }

        public IReportRowTitleConverter TitleConverter { get; }

        public string FirstColumnHeader => Type.GetFirstColumnHeader();

        public List<WinningsReportRow> Rows
        {
            get => rows;
            set
            {
                rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        /// <summary>
        /// Async void like the other report pages; with no report data it shows no rows and
        /// returns without touching the update flags.
        /// </summary>
        public override async void Update()
        {
            if (Psd == null || Psd.ReportData == null)
            {
                Rows = new List<WinningsReportRow>();
                return;
            }

            IsUpdated = false;
            IsUpdating = true;
            CancellationTokenSource = new System.Threading.CancellationTokenSource();

            ReportFilter reportFilter = ConfigReports.I.GetReportFilter(Type, IsTourney);
            ReportFilterHelper reportFilterHelper = new ReportFilterHelper(reportFilter, IsTourney, Psd);
            ReportDateRange dateRange = DateRangeDialog.GetModel();
            IReportGroupPolicy policy = createPolicy();

            List<WinningsReportRow> result = await Task.Factory.StartNew(() =>
            {
                var groups = new Dictionary<object, WinningsReportRow>();
                lock (Psd)
                {
                    foreach (ReportHandData handData in IsTourney ? Psd.ReportData.TourneysDatas : Psd.ReportData.CashDatas)
                    {
                        // Every hand goes through the policy and the filter in the order played,
                        // since both may follow the hands before it.
                        object group = policy.GetGroup(handData);
                        if (!reportFilterHelper.ProcessReportHandData(handData) || !dateRange.Hits(handData.Date) || group == null)
                            continue;

                        if (!groups.TryGetValue(group, out WinningsReportRow row))
                        {
                            row = new WinningsReportRow { Title = group, WinningsData = new WinningsData(IsTourney), ReportHandDatas = new List<ReportHandData>() };
                            groups.Add(group, row);
                        }

                        row.WinningsData.Add(handData);
                        row.ReportHandDatas.Add(handData);
                    }
                }

                List<WinningsReportRow> sorted = groups.Values.ToList();
                if (Sorter != null)
                    sorted.Sort(Sorter.Compare);
                else
                    sorted = sorted.OrderBy(x => x.Title).ToList();
                return sorted;
            });

            Rows = result;

            IsUpdating = false;
            IsUpdated = true;
        }

        private void ShowHands(WinningsReportRow row)
        {
            IBigPotPolicy bigPotPolicy = IsTourney ? new BigPotPolicyTournaments() : null;
            new HandsTabsWindow { DataContext = new HandsTabsViewModel(row.ReportHandDatas, Players, Psd, bigPotPolicy) }.Show();
        }
    }
}
