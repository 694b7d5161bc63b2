/*
 * Backs the reports window, which keeps two fixed lists of report view models (cash and
 * tournament) and shows one report at a time through SelectedReport, chosen by the
 * IsCashReportsSelected tab. When the chosen players change, it loads their statistics
 * asynchronously and gives the same data to every report in both lists. It marks every report
 * stale and then updates only the shown report; any other report updates when it becomes selected,
 * through UpdateReport. Auto-imported hands that involve the chosen players set IsRefreshRequired,
 * which enables RefreshCommand to reload the data. The report tab and the last chosen alias or
 * player are stored in ConfigReports and restored by the constructor.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports.Policies;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    public class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver
    {
        #region Fields

        /// <summary>
        /// OnSelectedPlayersChanged waits for this repository to finish loading before it fetches
        /// player statistics.
        /// </summary>
        private TournamentInfoRepository m_tournamentsRepository;

        private PlayersRepository m_playerRepository;

        private PlayerDialogViewModel m_playerDialog;

        /// <summary>
        /// Backs CanReload, so RefreshCommand can run only while this is true.
        /// </summary>
        private bool m_isRefreshRequired;

        private ObservableCollection<ReportViewModel> m_cashReports;
        private ReportViewModel m_selectedCashReport;

        private ReportViewModel m_selectedTournamentReport;
        private ObservableCollection<ReportViewModel> m_tournamentReports;

        /// <summary>
        /// The constructor sets this field directly from ConfigReports, so restoring the tab
        /// neither raises a change notification nor saves the config again.
        /// </summary>
        private bool m_isCashReportsSelected;
        private ReportViewModel m_selectedReport;

        private bool m_isLoading;
        /// <summary>
        /// Counts selection changes. Each call to OnSelectedPlayersChanged takes the next number,
        /// and only the call whose number is still current after its awaits applies its data. For
        /// example, if A is chosen (1) and then B (2) before A's statistics arrive, A's
        /// continuation sees 1 != 2 and returns.
        /// </summary>
        private int m_playersChangeCount;
        private PlayerReportData m_playerReportData;

        private ICommand m_refreshCommand;

        #endregion //Fields

        /// <summary>
        /// Builds the cash and tournament report lists, restores the report tab and the player or
        /// alias chosen last (ConfigReports), and offers a refresh when an imported hand concerns the
        /// chosen players.
        /// </summary>
        public ReportsWindowViewModel()
        {
            m_tournamentsRepository = Workflow.Get<TournamentInfoRepository>();
            m_playerRepository = Workflow.Get<PlayersRepository>();
            RefreshCommand = new RelayCommand<object>(OnRefreshCommandExecuted, CanReload);
            // The dialog receives this view model, which implements IPlayerDialogObserver.
            PlayerDialog = new PlayerDialogViewModel(this);

            // Policies are passed as factories rather than instances, and sorters and row-title
            // converters are optional extras. The boolean is false throughout this list and true
            // throughout the tournament list.
            CashReports = new ObservableCollection<ReportViewModel>
            {
                new WinningsReportViewModel(ReportTypes.Positions, false, () => new PositionsReportPolicy()),
                new WinningsReportViewModel(ReportTypes.PositionsFullRing, false, () => new PositionsFullRingReportPolicy()),
                new WinningsReportViewModel(ReportTypes.MultiTable, false, () => new MultiTableReportPolicy()),
                new WinningsReportViewModel(ReportTypes.Rooms, false, () => new RoomsReportPolicy()),
                new WinningsReportViewModel(ReportTypes.Results, false, () => new ResultsReportPolicy(), new ResultsReportSorter()),
                new WinningsReportViewModel(ReportTypes.FishCount, false, () => new FishCountReportPolicy(), new FishCountReportSorter()),
                new WinningsReportViewModel(ReportTypes.StackSizes, false, () => new StackSizesReportPolicy(StackSizesReportPolicy.CashReportStacksizes),
                    new StacksizeReportSorter(), new StacksizeReportRowTitleConverter()),
                new GraphReportViewModel(false),
                new WinningsReportViewModel(ReportTypes.BbAmount, false, () => new BbAmountReportPolicy())
            };
            // Stack sizes use the tournament stack-size set here. TournamentsReportViewModel
            // appears twice, once for each of two report types.
            TournamentReports = new ObservableCollection<ReportViewModel>
            {
                new WinningsReportViewModel(ReportTypes.Positions, true, () => new PositionsReportPolicy()),
                new WinningsReportViewModel(ReportTypes.StackSizes, true, () => new StackSizesReportPolicy(StackSizesReportPolicy.TourneysReportStacksizes),
                    new StacksizeReportSorter(), new StacksizeReportRowTitleConverter()),
                new GraphReportViewModel(true),
                new WinningsReportViewModel(ReportTypes.BbAmount, true, () => new BbAmountReportPolicy()),
                new TournamentsReportViewModel(ReportTypes.BuyIns),
                new LastTournamentsReportViewModel(),
                new TournamentsReportViewModel(ReportTypes.TournamentsResults)
            };

            // The tab is restored before the selections so that each setter below picks the
            // shown report from the right list.
            m_isCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
            SelectedCashReport = CashReports.First();
            // Only the setter that matches the restored tab also sets SelectedReport; the other
            // only stores its list's selection.
            SelectedTournamentReport = TournamentReports.First();

            // Every auto-imported hand is passed to OnHeroHandPlayed, which decides whether to
            // offer a refresh.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHeroHandPlayed);

            // The saved alias is tried first and then the saved single player. If neither is
            // found, nothing is loaded until the user chooses.
            PlayerAliasViewModel alias = PlayerDialog.Aliases.FirstOrDefault(x => x.Model.Id == ConfigReports.I.LastSelectedAliasId);
            if (alias != null)
            {
                PlayerDialog.SelectedObject = alias;
                // The load is started here explicitly with the restored players.
                OnSelectedPlayersChanged(alias.Model.GetPlayers());
            }
            else if (ConfigReports.I.LastSelectedPlayer.HasValue)
            {
                PlayerDialog.SelectedObject = ConfigReports.I.LastSelectedPlayer.Value;
                OnSelectedPlayersChanged(ConfigReports.I.LastSelectedPlayer.Value.GetPlayers());
            }
        }
        #region Properties

        /// <summary>
        /// Properties PlayerDialog
        /// </summary>
        public PlayerDialogViewModel PlayerDialog
        {
            get { return m_playerDialog; }
            set { m_playerDialog = value; }
        }

        #endregion //Properties
        #region ReportsWindowViewModel members

        /// <summary>
        /// Built with Union on each read and used to push new data to the reports in both lists,
        /// whether they are shown or not.
        /// </summary>
        private IEnumerable<ReportViewModel> AllReports => CashReports.Union(TournamentReports);

        //true if user heard at least one hand and need to refresh reports
        public bool IsRefreshRequired
        {
            get { return m_isRefreshRequired; }
            set
            {
                m_isRefreshRequired = value;
                RaisePropertyChanged("IsRefreshRequired");
            }
        }

        public ObservableCollection<ReportViewModel> CashReports
        {
            get { return m_cashReports; }
            set
            {
                m_cashReports = value;
                RaisePropertyChanged("CashReports");
            }
        }

        //selected cash report in CashReports list
        public ReportViewModel SelectedCashReport
        {
            get { return m_selectedCashReport; }
            set
            {
                m_selectedCashReport = value;
                // The value is always stored, but it reaches SelectedReport only while the cash
                // tab is active, so choosing in the hidden list does not start loading.
                if (SelectedReport != value && IsCashReportsSelected)
                    SelectedReport = value;
                RaisePropertyChanged("SelectedCashReport");
            }
        }

        //selected tournament report in TournamentReports list
        public ReportViewModel SelectedTournamentReport
        {
            get { return m_selectedTournamentReport; }
            set
            {
                m_selectedTournamentReport = value;
                // This mirrors SelectedCashReport: it propagates only while the tournament tab is
                // active.
                if (SelectedReport != value && IsCashReportsSelected == false)
                    SelectedReport = value;
                RaisePropertyChanged("SelectedTournamentReport");
            }
        }


        public ObservableCollection<ReportViewModel> TournamentReports
        {
            get { return m_tournamentReports; }
            set
            {
                m_tournamentReports = value;
                RaisePropertyChanged("TournamentReports");
            }
        }

        //true if CashReports is selected in HandList and false if TournamentReports is selected
        public bool IsCashReportsSelected
        {
            get
            {
                return m_isCashReportsSelected;
            }
            set
            {
                // Returning early on an unchanged value avoids reselecting the report and saving
                // the config again.
                if (m_isCashReportsSelected == value)
                    return;
                m_isCashReportsSelected = value;
                RaisePropertyChanged("IsCashReportsSelected");
                // Switching tabs shows the stored selection of the new list. Through UpdateReport,
                // this cancels the old report if it is unfinished and updates the new one if it is
                // stale.
                SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;
                // The config is written only when its value differs.
                if (ConfigReports.I.IsCashReportsSelected != value)
                {
                    ConfigReports.I.IsCashReportsSelected = value;
                    ConfigReports.I.Save();
                }
            }
        }

        //зависит от выбранного типа репортов - IsCashReportsSelected - если выбран CashReport - то SelectedReport = SelectedCashReport
        public ReportViewModel SelectedReport
        {
            get
            {
                return m_selectedReport;
            }
            set
            {
                // UpdateReport runs only when the reference changes; assigning the same report
                // still raises PropertyChanged.
                if (m_selectedReport != value)
                    UpdateReport(m_selectedReport, value);

                m_selectedReport = value;
                RaisePropertyChanged("SelectedReport");
            }
        }

        /// <summary>
        /// A new menu view model is created on every read.
        /// </summary>
        public NavigationMenuViewModel NavigationMenu => new NavigationMenuViewModel(Properties.Common.Reports);

        public bool IsLoading
        {
            get { return m_isLoading; }
            set
            {
                m_isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public PlayerReportData PlayerReportData
        {
            get { return m_playerReportData; }
            set { m_playerReportData = value; }
        }

        public ICommand RefreshCommand
        {
            get { return m_refreshCommand; }
            set { m_refreshCommand = value; }
        }

        #endregion //ReportsWindowViewModel members

        private void OnRefreshCommand()
        {
            // The flag is cleared first, so the command disables even when no players are chosen
            // and nothing reloads.
            IsRefreshRequired = false;
            if (PlayerDialog.SelectedPlayersProvider == null)
                return;

            OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
        }

        /// <summary>
        /// Gives lazy loading: reports that OnSelectedPlayersChanged marked as not updated load
        /// only when they become the shown report, and leaving a report mid-load cancels it.
        /// </summary>
        private void UpdateReport(ReportViewModel prevReport, ReportViewModel currentReport)
        {
            //cancel update of prev report if it is not updated yet
            if (prevReport != null && prevReport.IsUpdated == false)
                prevReport.CancelUpdating();

            if (currentReport != null && currentReport.IsUpdated == false)
                currentReport.Update();
        }

        #region IPlayerDialogObserver members

        /// <summary>
        /// Flow: set IsLoading, take a change number, wait for the tournament repository, fetch
        /// statistics, drop them if a later change happened, hand them to every report, clear
        /// IsLoading and update the shown report. A dropped call leaves IsLoading true for the
        /// newer call to clear.
        /// </summary>
        public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
        {
            IsLoading = true;
            int playersChange = ++m_playersChangeCount;
            //wait while current tournament info repository is loading
            if (m_tournamentsRepository.IsLoading)
                await m_tournamentsRepository.WaitUntilLoadedAsync();

            // The players are copied into a list before the asynchronous fetch.
            PlayersStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(players.ToList());

            // A later choice of players, still loading or done, keeps its own data.
            if (playersChange != m_playersChangeCount)
                return;

            foreach (ReportViewModel report in AllReports)
            {
                // Resetting IsUpdated makes each report reload when it is next selected.
                report.IsUpdated = false;
                report.Psd = psd;
                // Players comes from the dialog's current provider, not from the players argument.
                report.Players = PlayerDialog.SelectedPlayersProvider;
            }

            IsLoading = false;

            //update selected report
            SelectedReport?.Update();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The saved alias and the saved single player exclude each other: choosing an alias
            // clears the player, and OnPlayerSelected sets the alias id to 0.
            ConfigReports.I.LastSelectedPlayer = null;
            ConfigReports.I.LastSelectedAliasId = alias.Id;

            ConfigReports.I.Save();

            OnSelectedPlayersChanged(alias.GetPlayers());
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigReports.I.LastSelectedPlayer = player;
            ConfigReports.I.LastSelectedAliasId = 0;

            ConfigReports.I.Save();

            OnSelectedPlayersChanged(player.GetPlayers());
        }

        private void OnHeroHandPlayed(Hand hand)
        {
            // A refresh is offered only when a player is chosen, the hand is from the same room
            // and one of the selected nicknames took part in it.
            if (PlayerDialog.SelectedPlayersProvider?.GetPlayers().Any(x => x.Room == hand.Room && hand.GetPlayer(x.Nickname) != null) == true)
                IsRefreshRequired = true;
        }

        #endregion //IPlayerDialogObserver members

        private void OnRefreshCommandExecuted(object obj)
        {
            // The refresh is handed to DispatcherHelper.InvokeIfNotSTA at Normal priority rather
            // than called directly.
            DispatcherHelper.InvokeIfNotSTA(new Action(OnRefreshCommand), DispatcherPriority.Normal);
        }

        private bool CanReload(object obj)
        {
            // The parameter is ignored; the command is enabled only after a matching hand has been
            // imported since the last refresh.
            return IsRefreshRequired;
        }
    }
}
