/*
 * Fills the tournament report page. Update reads the report filter and the dialog's date range,
 * then collects the player's tournaments in the main currency on a worker task. It reverses their
 * order and publishes them as Rows, whose setter raises a change notice for the view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report page of the player's tournaments one by one, the latest first, with the amounts
    /// in the main currency.
    /// </summary>
    public class LastTournamentsReportViewModel : ReportViewModel
    {
        private List<LastTournamentsReportRow> rows;

        public LastTournamentsReportViewModel(PlayersStatisticsData psd = null)
            : base(ReportTypes.LastTournaments, true, psd)
        {
        }

        public List<LastTournamentsReportRow> Rows
        {
            get => rows;
            set
            {
                rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        public override async void Update()
        {
            // Without player statistics the page shows an empty list, and the busy flags keep
            // their previous values.
            if (Psd == null)
            {
                Rows = new List<LastTournamentsReportRow>();
                return;
            }

            IsUpdated = false;
            IsUpdating = true;
            CancellationTokenSource = new System.Threading.CancellationTokenSource();

            var reportFilterHelper = new ReportFilterHelper(ConfigReports.I.GetReportFilter(Type, IsTourney), IsTourney, Psd);
            // The filter helper and date range are taken before the task starts, so the worker
            // uses this call's values.
            ReportDateRange dateRange = DateRangeDialog.GetModel();

            Rows = await Task.Factory.StartNew(() => reportFilterHelper.GetTournaments(dateRange, ConfigCurrencies.I.MainCurrency)
                .Reverse()
                .ToList());

            IsUpdating = false;
            IsUpdated = true;
        }
    }
}
