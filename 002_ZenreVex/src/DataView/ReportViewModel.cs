/*
 * Maps report kinds to display strings and gives report view models a shared base that saves date
 * range and filter changes to ConfigReports and then reruns Update. When either dialog reports a
 * change, the base stores and saves the new setting and cancels the current run if IsUpdated is
 * still false. It then clears IsUpdated and calls the subclass's Update. WinningsData builds
 * per-row totals one hand at a time through Add, and can merge with another WinningsData only when
 * both use the same AmountUnits.
 */
using System.Collections.Generic;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class ReportTypesExtensions
    {
        /// <summary>
        /// Results and TournamentsResults share one name. Any value not listed throws
        /// NotImplementedException, and the ReportViewModel constructor calls this, so a new
        /// ReportTypes value needs a case here before a view model of that type is built.
        /// </summary>
        public static string GetName(this ReportTypes reportType)
        {
            switch (reportType)
            {
                case ReportTypes.Positions:
                    return ZenreVex.Properties.Poker.Positions;
                case ReportTypes.PositionsFullRing:
                    return ZenreVex.Properties.Poker.PositionsFullRing;
                case ReportTypes.MultiTable:
                    return ZenreVex.Properties.Poker.NumberOfTables;
                case ReportTypes.Rooms:
                    return ZenreVex.Properties.Poker.Rooms;
                case ReportTypes.Results:
                case ReportTypes.TournamentsResults:
                    return ZenreVex.Properties.Poker.Results;
                case ReportTypes.FishCount:
                    return ZenreVex.Properties.Poker.NumberOfFishes;
                case ReportTypes.StackSizes:
                    return ZenreVex.Properties.Poker.Stacksizes;
                case ReportTypes.Graphs:
                    return ZenreVex.Properties.Poker.Graphs;
                case ReportTypes.BbAmount:
                    return ZenreVex.Properties.Poker.BigBlindSize;
                case ReportTypes.BuyIns:
                    return ZenreVex.Properties.Poker.BuyIns;
                case ReportTypes.LastTournaments:
                    return ZenreVex.Properties.Poker.LastTournaments;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Graphs and LastTournaments have no case here and throw, so only request a header for the
        /// other report types.
        /// </summary>
        public static string GetFirstColumnHeader(this ReportTypes reportType)
        {
            switch (reportType)
            {
                case ReportTypes.Positions:
                case ReportTypes.PositionsFullRing:
                    return ZenreVex.Properties.Poker.Position;
                case ReportTypes.Rooms:
                    return ZenreVex.Properties.Poker.Room;
                case ReportTypes.MultiTable:
                    return ZenreVex.Properties.Poker.NumberOfTables;
                case ReportTypes.Results:
                    return ZenreVex.Properties.Poker.GameType;
                case ReportTypes.FishCount:
                    return ZenreVex.Properties.Poker.NumberOfFishes;
                case ReportTypes.StackSizes:
                    return ZenreVex.Properties.Poker.Stacksize;
                case ReportTypes.BbAmount:
                    return ZenreVex.Properties.Poker.BigBlindSize;
                case ReportTypes.BuyIns:
                    return ZenreVex.Properties.Poker.BuyIn;
                case ReportTypes.TournamentsResults:
                    return ZenreVex.Properties.Poker.TournamentType;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Subclasses supply Update. CancelUpdating only has an effect once CancellationTokenSource has
    /// been assigned; while it is null the call does nothing.
    /// </summary>
    public abstract class ReportViewModel : ObservableObject, IReportFilterChangedObserver
    {
        /// <summary>
        /// The date range and filter start from those saved in ConfigReports for this report.
        /// </summary>
        protected ReportViewModel(ReportTypes type, bool isTourney, PlayersStatisticsData psd)
        {
            Type = type;
            IsTourney = isTourney;
            Psd = psd;
            Name = type.GetName();

            // The starting range comes from ConfigReports for this type and tourney flag. The
            // subscription routes later changes to DateRangeDialog_DateRangeChanged.
            DateRangeDialog = new ReportDateRangeViewModel(ConfigReports.I.GetDateRange(type, isTourney));
            DateRangeDialog.DateRangeChanged += DateRangeDialog_DateRangeChanged;

            // Passing this makes the view model the observer, so filter changes arrive in
            // OnReportFilterChanged.
            FilterDialog = new ReportFilterDialogViewModel(this, ConfigReports.I.GetReportFilter(type, isTourney), isTourney);
        }

        public abstract void Update();

        public ReportTypes Type { get; set; }  

        public ReportDateRangeViewModel DateRangeDialog { get; set; }

        public bool IsUpdatingCanceled { get; set; }
        
        /// <summary>
        /// A public field rather than a property, so replacing it raises no change notification.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource;

        public bool IsTourney { get; set; }

        public PlayersStatisticsData Psd { get; set; }

        /// <summary>
        /// The players whose statistics Psd holds.
        /// </summary>
        public IPlayersProvider Players { get; set; }

        public string Name { get; set; }

        private bool isUpdating;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsUpdating
        {
            get => isUpdating;
            set
            {
                isUpdating = value;
                RaisePropertyChanged(nameof(IsUpdating));
            }
        }

        private bool isUpdated;

        public bool IsUpdated
        {
            get => isUpdated;
            set
            {
                isUpdated = value;
                RaisePropertyChanged(nameof(IsUpdated));
            }
        }

        public ReportFilterDialogViewModel FilterDialog { get; set; }

        /// <summary>
        /// The setting is stored and saved before the rerun, so it persists whatever Update does.
        /// Cancelling only when IsUpdated is false stops a run that is still in progress. IsUpdated
        /// is cleared before Update is called.
        /// </summary>
        private void DateRangeDialog_DateRangeChanged(ReportDateRange obj)
        {
            ConfigReports.I.SetDateRange(Type, obj, IsTourney);
            ConfigReports.I.Save();
            if (!IsUpdated)
                CancelUpdating();
            IsUpdated = false;
            Update();
        }

        public void CancelUpdating()
        {
            CancellationTokenSource?.Cancel();
        }

        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// Same sequence as a date range change: store and save, cancel an unfinished run, clear
        /// IsUpdated, rerun.
        /// </summary>
        public void OnReportFilterChanged(ReportFilter reportFilter)
        {
            ConfigReports.I.SetReportFilter(Type, IsTourney, reportFilter);

            ConfigReports.I.Save();

            if (!IsUpdated)
                CancelUpdating();

            IsUpdated = false;
            Update();
        }
    }

    /// <summary>
    /// Keeps two parallel totals: money (chips for tournaments, main currency for cash) and big
    /// blinds.
    /// </summary>
    public class WinningsData
    {
        public double AmountWon { get; set; }
        public double AllinEv { get; set; }
        public double AmountWonInBB { get; set; }
        public double AllInEvInBB { get; set; }
        public int HandsCount { get; set; }
        public AmountUnits AmountUnits { get; set; }

        public WinningsData(bool isTourney)
        {
            // The main currency is read once, at construction, so a later currency change does not
            // affect existing instances.
            AmountUnits = isTourney ? AmountUnits.Chip : ConfigCurrencies.I.MainCurrency.ToAmountUnits();
        }

        /// <summary>
        /// All-in EV for a hand is AmountWon plus AllInEvDiff. Returns this, so calls can be
        /// chained or used in a fold.
        /// </summary>
        public WinningsData Add(ReportHandData reportHandData)
        {
            if (reportHandData.IsTourney)
            {
                AmountWon += reportHandData.AmountWon;
                AllinEv += reportHandData.AmountWon + reportHandData.AllInEvDiff;
            }
            else
            {
                // Cash amounts are converted from the hand's currency with InMainCurrency and
                // divided by 100.0. Tournament amounts are added unscaled.
                AmountWon += reportHandData.AmountWon.InMainCurrency(reportHandData.Currency) / 100.0;
                AllinEv += (reportHandData.AmountWon + reportHandData.AllInEvDiff).InMainCurrency(reportHandData.Currency) /
                           100.0;
            }

            // Big blind totals use the raw amount for both kinds of hand, with no currency
            // conversion. For example, AmountWon 250 with BBAmount 50 adds 5.0. The cast makes
            // this a double division, so a BBAmount of zero gives an infinite or NaN value rather
            // than an exception.
            AmountWonInBB += (double) reportHandData.AmountWon / reportHandData.BBAmount;
            AllInEvInBB += (double) (reportHandData.AmountWon + reportHandData.AllInEvDiff) / reportHandData.BBAmount;
            HandsCount++;
            return this;
        }

        public WinningsData Add(WinningsData data)
        {
            // Throws when the units differ, so tournament chip totals and cash totals cannot be
            // combined.
            if (data.AmountUnits != AmountUnits)
                throw new System.InvalidOperationException("Trying to combine WinningsData with different AmountUnits");

            AmountWon += data.AmountWon;
            AllinEv += data.AllinEv;
            AmountWonInBB += data.AmountWonInBB;
            AllInEvInBB += data.AllInEvInBB;
            HandsCount += data.HandsCount;
            return this;
        }

        /// <summary>
        /// Big blinds per 100 hands, passed through Rounded(1). For example, 12.34 BB over 800
        /// hands gives 1.5425 before rounding. Zero hands returns 0 and skips the division.
        /// </summary>
        public double WinRate => HandsCount > 0 ? (AmountWonInBB * 100.0 / HandsCount).Rounded(1) : 0;

        public double EvWinRate => HandsCount > 0 ? (AllInEvInBB * 100.0 / HandsCount).Rounded(1) : 0;
    }

    public class WinningsReportRow
    {
        /// <summary>
        /// Typed as object, so any key value can label the row.
        /// </summary>
        public object Title { get; set; }

        public WinningsData WinningsData { get; set; }

        public List<ReportHandData> ReportHandDatas { get; set; }
    }
}
