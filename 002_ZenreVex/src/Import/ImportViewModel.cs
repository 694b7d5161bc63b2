/*
 * Drives manual hand import from a directory of hand history files, a set of chosen files or a
 * side tracker database. The import runs in two phases: a light import loads hands into the
 * database, then a statistics build processes the hands that are still unbuilt, limited to hands
 * played in the last N months when a period is chosen. Each entry command first passes the
 * profiles dialog and two consistency checks, then puts a fresh token source in the shared static
 * field that Stop cancels. A light import goes through ImportLightCommonPart, a worker task and
 * ImportLightAfterPreviewAsync, which either ends the run as stopped or continues into
 * BuildStatsAsync. UpdateStatus refreshes the database and statistics flags that the CanExecute
 * predicates read, and the ManualImportStarted and ManualImportStopped events frame each run on
 * the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Telemetry;
using Level = Gurock.SmartInspect.Level;

namespace ZenreVex.Import
{
    /// <summary>
    /// Most setters raise PropertyChanged even when the value is unchanged; only IsDatabaseEmpty
    /// skips a repeated value.
    /// </summary>
    public class ImportViewModel : ObservableObject
    {
        /// <summary>
        /// True only while the constructor seeds ImportPeriod, so that seeding the selection does
        /// not write the stored value back and save the config.
        /// </summary>
        private bool _updatingImportPeriod;

        /// <summary>
        /// Raised by ImportLightCommonPart when the database is empty as a light import begins; the
        /// next event covers the non-empty case.
        /// </summary>
        public event Action? FirstLightImportStarted;
        public event Action? NotFirstLightImportStarted;
        /// <summary>
        /// Raised when a light import ends without cancellation, just before the statistics build
        /// that follows it.
        /// </summary>
        public event Action? BuildStatsAfterLightImportStarted;
        /// <summary>
        /// Raised by BuildStatsCommandExecute when statistics are built without a light import
        /// before them.
        /// </summary>
        public event Action? BuildStatsWithoutLightImportStarted;
        /// <summary>
        /// Each command assigns a new source here before it starts, so Stop cancels only the latest
        /// run. The field is static, so every instance shares it.
        /// </summary>
        public static CancellationTokenSource? _cancellationTokenSource;
        private ProgressViewModel? _buildStatsProgress;
        private ProgressViewModel? _lightImportProgress;
        private bool _isStatsBuilt;
        private bool _isDatabaseEmpty;
        private bool _isImporting;
        private bool _hasBuiltStatistics;
        private bool _isImportCompleted;
        private string? _lightImportProgressResult;
        private string? _buildStatsProgressResult;
        private bool _isStopped;
        private bool _isLightImporting;
        private bool _isBuildingStatistics;
        private bool _allowStopCommand;
        private string? _importPeriod;
        private List<string>? _availableImportPeriods;
        private ICommand? _importFromDirectoryCommand;
        private ICommand? _importFromFilesCommand;
        private ICommand? _buildStatsCommand;
        private ICommand? _clearStatsCommand;
        private ICommand? _stopCommand;

        /// <summary>
        /// The periods offered are all hands and the last 1 to 12 months, so a period's position
        /// in the list is its number of months; the stored one is selected. Stop is allowed except
        /// while a date-limited build counts its hands.
        /// </summary>
        public ImportViewModel()
        {
            InitializeCommands();
            AllowStopCommand = true;

            AvailableImportPeriods = Enumerable.Range(0, 13)
                .Select(x => x == 0 ? Properties.MainWindow.ImportPeriodAll : string.Format(Properties.MainWindow.ImportPeriodMonths, x))
                .ToList();
            _updatingImportPeriod = true;
            // The stored month count is clamped to a valid index. For example, a stored 15 gives
            // Min(15, 12) = 12, which selects the 12 months entry, and a stored -1 gives Max(0,
            // -1) = 0, which selects all hands.
            ImportPeriod = AvailableImportPeriods[Math.Max(0, Math.Min(ConfigImport.I.LastMonthsToImport, AvailableImportPeriods.Count - 1))];
            _updatingImportPeriod = false;

            // Reads the database state. If the database is empty, the IsDatabaseEmpty setter also
            // subscribes to auto-imported hands.
            UpdateStatus();
        }

        private void InitializeCommands()
        {
            ImportFromDirectoryCommand = new RelayCommand(ImportFromDirectoryExecute);
            ImportFromFilesCommand = new RelayCommand(ImportFromFilesExecute);
            ClearStatsCommand = new RelayCommand(ClearStatisticsCommandExecute, CanClearStatisticsCommandExecute);
            BuildStatsCommand = new RelayCommand(BuildStatsCommandExecute, CanBuildStatisticsCommandExecute);
            // Stop is only enabled while a run is in progress, a source exists and
            // AllowStopCommand is true. Cancelling sets the token, which the worker receives and
            // the phases check after they return.
            StopCommand = new RelayCommand(() => _cancellationTokenSource?.Cancel(), () => _cancellationTokenSource != null && IsImporting && AllowStopCommand);
        }

        public ProgressViewModel? BuildStatsProgress
        {
            get => _buildStatsProgress;
            set
            {
                _buildStatsProgress = value;
                RaisePropertyChanged(nameof(BuildStatsProgress));
            }
        }

        public ProgressViewModel? LightImportProgress
        {
            get => _lightImportProgress;
            set
            {
                _lightImportProgress = value;
                RaisePropertyChanged(nameof(LightImportProgress));
            }
        }

        public bool IsStatsBuilt
        {
            get => _isStatsBuilt;
            set
            {
                _isStatsBuilt = value;
                RaisePropertyChanged(nameof(IsStatsBuilt));
            }
        }

        public bool IsDatabaseEmpty
        {
            get => _isDatabaseEmpty;
            set
            {
                // The early return keeps the HandAutoImported handler from being subscribed twice
                // or unsubscribed when it was never subscribed.
                if (_isDatabaseEmpty == value)
                {
                    return;
                }

                _isDatabaseEmpty = value;
                // While the database is empty, the first auto-imported hand clears this flag
                // through OnHandAutoImported. Clearing it also unsubscribes the handler, so it
                // fires at most once per empty period.
                if (value)
                {
                    global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
                }
                else
                {
                    global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(OnHandAutoImported);
                }

                RaisePropertyChanged(nameof(IsDatabaseEmpty));
            }
        }

        private void OnHandAutoImported(Hand obj)
        {
            IsDatabaseEmpty = false;
        }

        public bool IsImporting
        {
            get => _isImporting;
            set
            {
                _isImporting = value;
                RaisePropertyChanged(nameof(IsImporting));
            }
        }

        public bool HasBuiltStatistics
        {
            get => _hasBuiltStatistics;
            set
            {
                _hasBuiltStatistics = value;
                RaisePropertyChanged(nameof(HasBuiltStatistics));
            }
        }

        /// <summary>
        /// Set to true by BuildStatsAsync when a build finishes without cancellation. UpdateStatus
        /// can set it back to false.
        /// </summary>
        public bool IsImportCompleted
        {
            get => _isImportCompleted;
            set
            {
                _isImportCompleted = value;

                RaisePropertyChanged(nameof(IsImportCompleted));
            }
        }

        public string? LightImportProgressResult
        {
            get => _lightImportProgressResult;
            set
            {
                _lightImportProgressResult = value;
                RaisePropertyChanged(nameof(LightImportProgressResult));
            }
        }

        public string? BuildStatsProgressResult
        {
            get => _buildStatsProgressResult;

            set
            {
                _buildStatsProgressResult = value;
                RaisePropertyChanged(nameof(BuildStatsProgressResult));
            }
        }

        public bool IsStopped
        {
            get => _isStopped;

            set
            {
                _isStopped = value;
                RaisePropertyChanged(nameof(IsStopped));
            }
        }

        public bool IsLightImporting
        {
            get => _isLightImporting;

            set
            {
                _isLightImporting = value;
                RaisePropertyChanged(nameof(IsLightImporting));
            }
        }

        public bool IsBuildingStatistics
        {
            get => _isBuildingStatistics;

            set
            {
                _isBuildingStatistics = value;
                RaisePropertyChanged(nameof(IsBuildingStatistics));
            }
        }

        /// <summary>
        /// Turned off while BuildStatsAsync counts hands for a date-limited build, which disables
        /// Stop for that step.
        /// </summary>
        public bool AllowStopCommand
        {
            get => _allowStopCommand;

            set
            {
                _allowStopCommand = value;
                RaisePropertyChanged(nameof(AllowStopCommand));
            }
        }

        public string? ImportPeriod
        {
            get => _importPeriod;

            set
            {
                // Only a user change reaches the config. The selected entry's index is its month
                // count, so picking the entry at index 3 stores 3 and saves it immediately.
                if (!_updatingImportPeriod && value != _importPeriod)
                {
                    ConfigImport.I.LastMonthsToImport = AvailableImportPeriods!.IndexOf(value!);
                    ConfigImport.I.Save();
                }

                _importPeriod = value;
                RaisePropertyChanged(nameof(ImportPeriod));
            }
        }

        public DateTime MinDatePlayedToImport
        {
            get
            {
                // A stored 0 gives DateTime.MinValue, which BuildStatsAsync compares for exact
                // equality to mean no date limit. A stored 3 gives the local time now minus three
                // months, recomputed on every read.
                return ConfigImport.I.LastMonthsToImport == 0
                    ? DateTime.MinValue
                    : DateTime.Now.AddMonths(-ConfigImport.I.LastMonthsToImport);
            }
        }

        public List<string> AvailableImportPeriods
        {
            // The null-forgiving read relies on the constructor assigning the list before anything
            // else uses it.
            get => _availableImportPeriods!;
            set => _availableImportPeriods = value;
        }

        public ICommand? ImportFromDirectoryCommand
        {
            get => _importFromDirectoryCommand;
            set => _importFromDirectoryCommand = value;
        }

        public ICommand? ImportFromFilesCommand
        {
            get => _importFromFilesCommand;
            set => _importFromFilesCommand = value;
        }

        /// <summary>
        /// A new RelayCommand without a CanExecute predicate is created on every read of this
        /// property.
        /// </summary>
        public ICommand ImportFromSideDatabaseCommand => new RelayCommand(ImportFromSideDatabaseExecute);

        public ICommand? BuildStatsCommand
        {
            get => _buildStatsCommand;

            set => _buildStatsCommand = value;
        }

        public ICommand? ClearStatsCommand
        {
            get => _clearStatsCommand;

            set => _clearStatsCommand = value;
        }

        public ICommand? StopCommand
        {
            get => _stopCommand;

            set => _stopCommand = value;
        }

        /// <summary>
        /// The three gates run in order: profiles dialog, hand history consistency, player
        /// consistency. The first one that returns false ends the command before any folder is
        /// chosen.
        /// </summary>
        public async void ImportFromDirectoryExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogifRequired())
            {
                return;
            }

            if (!ImportHandsLightProfilesIsCompatible())
            {
                return;
            }

            if (!ImportHandsProfilesIsCompatible())
            {
                return;
            }

            string? dir = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseDirectory());

            if (dir is null)
            {
                return;
            }

            bool hasFiles = false;

            try
            {
                // Scans the whole tree on a pool thread for any file in a supported format. If the
                // scan throws, the exception is logged and hasFiles stays false, so no import
                // starts and the user gets no message.
                hasFiles = await Task.Run(() => Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Any(HhFileFormatHelper.HasSupportedHhFileFormat));
            }
            catch (Exception ex)
            {
                ((Session)LogSessions.Import).LogException("in ImportViewModel.ImportFromDirectoryExecute", ex);
            }

            if (hasFiles)
            {
                // The new source is created inline, and its token is passed down through the light
                // import and the statistics build.
                await ImportLightFromHandsDirectoriesAsync(dir, (_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
            }
        }

        public async void ImportFromFilesExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogifRequired())
            {
                return;
            }

            if (!ImportHandsLightProfilesIsCompatible())
            {
                return;
            }

            if (!ImportHandsProfilesIsCompatible())
            {
                return;
            }

            // The chosen list is passed on unchecked. ImportLightFromFilesAsync logs a warning and
            // does nothing when it is null.
            List<string>? files = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseFiles(true, null));

            await ImportLightFromFilesAsync(files, (_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
        }

        public async void ImportFromSideDatabaseExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogifRequired())
            {
                return;
            }

            if (!ImportHandsLightProfilesIsCompatible())
            {
                return;
            }

            if (!ImportHandsProfilesIsCompatible())
            {
                return;
            }

            // The dialog starts from the last saved side connection, or from a new empty
            // connection if none is saved.
            ZenreVex.Database.DatabaseDialogResult dialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(
            ConfigAutoImport.I.SideServerConnection ?? new ServerConnection(),
            DatabaseTypesHelper.AllDatabaseTypes,
            initialDatabase: null,
            isStartupDialog: false,
            allowCreateDatabse: false,
            iDatabaseFilter: new DatabaseFilterImport());

            // The import runs only when the dialog returned a connection and a non-blank database
            // name; its server is kept as the dialog's start next time.
            if (dialogResult is not null && dialogResult.ServerConnection is not null && !string.IsNullOrWhiteSpace(dialogResult.DatabaseName))
            {
                ConfigAutoImport.I.SideServerConnection = dialogResult.ServerConnection;
                ConfigAutoImport.I.Save();
                // Both the hand query and the later build use the same cutoff date as the file
                // imports.
                await ImportFromSideDatabaseExecuteAsync(dialogResult.ServerConnection, dialogResult.DatabaseName, MinDatePlayedToImport,
                    (_cancellationTokenSource = new CancellationTokenSource()).Token);
            }
        }

        public async void BuildStatsCommandExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogifRequired())
            {
                return;
            }

            if (!ImportHandsLightProfilesIsCompatible())
            {
                return;
            }

            if (!ImportHandsProfilesIsCompatible())
            {
                return;
            }

            // BuildStatsAsync is called directly here, so no light import or
            // FirstLightImportStarted event comes before it.
            BuildStatsWithoutLightImportStarted?.Invoke();

            await BuildStatsAsync((_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
        }

        /// <summary>
        /// Used as a gate. If hand histories are flagged inconsistent and the database has hands,
        /// the user must answer Yes to continue; No or Cancel aborts. A Yes leaves the flag unset,
        /// so the question comes again next time. An empty database just sets the flag.
        /// </summary>
        private bool ImportHandsLightProfilesIsCompatible()
        {
            if (!DatabaseService.IsHandHistoryConstistent)
            {
                if (!DatabaseService.IsDatabaseEmpty())
                {
                    return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.MainWindow.LighImportConsistencyWarning, false) ==
                        MessageBoxResult.Yes;
                }

                DatabaseService.IsHandHistoryConstistent = true;
            }

            return true;
        }

        /// <summary>
        /// If player data is flagged inconsistent and built hands exist, a Yes answer clears all
        /// statistics and continues without setting the flag, and any other answer aborts. With no
        /// built hands the flag is set and the check passes.
        /// </summary>
        private bool ImportHandsProfilesIsCompatible()
        {
            if (!DatabaseService.IsPlayersPdiConsistent)
            {
                IUnbuiltHandsProvider unbuiltHandsProvider = new UnbuiltHandsProvider();
                if (unbuiltHandsProvider.HasBuiltHands())
                {
                    if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.MainWindow.BuildStatsConsistencyError, true) ==
                        MessageBoxResult.Yes)
                    {
                        UnbuiltHandsProvider.ClearAllStatistics();
                        return true;
                    }

                    return false;
                }

                DatabaseService.IsPlayersPdiConsistent = true;
            }

            return true;
        }

        private async Task ImportLightFromHandsDirectoriesAsync(string directory, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // The directory is saved to config before the files are listed, so it is kept even if
            // the import is stopped.
            ConfigImport.I.LastImportDirectory = directory;
            ConfigImport.I.Save();

            await ImportLightFromFilesAsync(HandsFromFilesProvider.GetHhFiles(directory), cancellationToken, minDatePlayed);
        }

        /// <summary>
        /// Shared start of every light import. The started event is chosen before any hands load,
        /// while IsDatabaseEmpty still reflects the old state. The observer stays progressless
        /// while players' base stats load, and it is only started after WaitLoadingPlayers returns.
        /// </summary>
        private void ImportLightCommonPart(LightImportObserver lightImportObserver)
        {
            if (IsDatabaseEmpty)
            {
                FirstLightImportStarted?.Invoke();
            }
            else
            {
                NotFirstLightImportStarted?.Invoke();
            }

            // Published once here and again when BuildStatsAsync starts, so a light import
            // followed by a build publishes it twice.
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            IsLightImporting = true;
            PrepareProgress();

            LightImportProgress = new ProgressViewModel(lightImportObserver);

            lightImportObserver.OnPreviewStarted();
            lightImportObserver.PerformingProgresslessOperation = true;
            lightImportObserver.CurrentOperationDescription = Properties.MainWindow.LoadingPlayersBaseStats;
            lightImportObserver.OnOperationChanged();
            Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();

            lightImportObserver.CurrentOperationDescription = Properties.MainWindow.LoadingHandHistoriesIntoDb;
            lightImportObserver.OnOperationChanged();
            lightImportObserver.OnStarted();
        }

        private async Task ImportFromSideDatabaseExecuteAsync(ServerConnection sc, string databaseName, DateTime minDatePlayed, CancellationToken cancellationToken)
        {
            var lightImportObserver = new LightImportObserver(0);
            ImportLightCommonPart(lightImportObserver);

            // The side tracker service is resolved on a worker. Its tracker kind is then sent as a
            // telemetry property.
            ISideTrackerService iSideTrackerDbService = await Task.Factory.StartNew(() => SideTrackersHelper.GetSideTrackerService(sc, databaseName));

            Telemetric.Main.TrackEvent(TeleEvents.ImportFromSideDatabaseStarted, new Dictionary<string, string>
            {
                { TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(iSideTrackerDbService) }
            });

            // The cutoff date is applied twice, once to filter the hands read from the side
            // database and again inside the import. No file count is set, so the observer stays
            // progressless.
            await Task.Factory.StartNew(() => ImportHelper.ImportLightFromHh(
                iSideTrackerDbService.GetAllHands(minDatePlayed), cancellationToken, lightImportObserver, minDatePlayed));

            await ImportLightAfterPreviewAsync(lightImportObserver, cancellationToken, minDatePlayed);
        }

        private async Task ImportLightFromFilesAsync(IEnumerable<string>? files, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // A null list ends the call before any flag changes, so the view stays idle and Stop
            // stays disabled.
            if (files == null)
            {
                LogSessions.Import.LogErrorUnqiue("files == null in ImportLightFromFilesAsync", null, Level.Warning);
                return;
            }

            var lightImportObserver = new LightImportObserver(0);
            ImportLightCommonPart(lightImportObserver);

            // A known file count lets the observer switch from progressless mode to determinate
            // progress.
            lightImportObserver.FilesToImportCount = files.Count();

            lightImportObserver.PerformingProgresslessOperation = false;

            await Task.Factory.StartNew(() => ImportHelper.ImportLightFromFiles(files, cancellationToken, lightImportObserver, minDatePlayed));

            await ImportLightAfterPreviewAsync(lightImportObserver, cancellationToken, minDatePlayed);
        }

        private async Task ImportLightAfterPreviewAsync(LightImportObserver lightImportObserver, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // Elapsed time is formatted as hours, minutes and seconds. For example, 1 h 2 min 3 s
            // shows as 01:02:03.
            LightImportProgressResult = $"{Properties.MainWindow.LoadingHandHistories}: {lightImportObserver.ProgressDetails}, {lightImportObserver.ElapsedTime:hh\\:mm\\:ss}";

            IsLightImporting = false;

            // A cancelled light import skips the build. It clears the old build result, marks the
            // run stopped, refreshes the status and asks WPF to recheck every command's CanExecute
            // so that the buttons update.
            if (cancellationToken.IsCancellationRequested)
            {
                BuildStatsProgressResult = null;
                IsStopped = true;

                IsImporting = false;

                UpdateStatus();
                CommandManager.InvalidateRequerySuggested();

                // The stopped event is published from a task that is not awaited, so the view
                // model does not wait for its subscribers.
                _ = Task.Factory.StartNew(() => global::Common.Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
            }
            else
            {
                BuildStatsAfterLightImportStarted?.Invoke();
                // The same token is used for the build, so a Stop pressed during the build still
                // cancels it.
                await BuildStatsAsync(cancellationToken, minDatePlayed);
            }
        }

        /// <summary>
        /// Setting IsImporting to true disables Build and Clear and enables Stop through the
        /// CanExecute predicates.
        /// </summary>
        private void PrepareProgress()
        {
            IsImporting = true;
            IsStopped = false;
            IsImportCompleted = false;
        }

        private void ClearStatisticsCommandExecute()
        {
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.MainWindow.AreYouSureClearStats, false) == MessageBoxResult.Yes)
            {
                UnbuiltHandsProvider.ClearAllStatistics();

                // Refreshing the status flips HasBuiltStatistics and IsStatsBuilt, which
                // re-enables Build and disables Clear.
                UpdateStatus();
            }
        }

        /// <summary>
        /// Public and reached from both the build command and the end of an uncancelled light
        /// import. The cutoff date chooses between the unlimited and the date-limited provider
        /// calls, for both the count and the hand set.
        /// </summary>
        public async Task BuildStatsAsync(CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            PrepareProgress();

            IsBuildingStatistics = true;

            IUnbuiltHandsProvider unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();

            using (var observer = new BuildStatsWorkerObserver(0))
            {
                BuildStatsProgress = new ProgressViewModel(observer);

                observer.OnPreviewStarted();
                observer.PerformingProgresslessOperation = true;

                if (minDatePlayed == DateTime.MinValue)
                {
                    observer.HandsCountToImport = await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount());
                }
                else
                {
                    observer.CurrentOperationDescription = Properties.MainWindow.CountingHandsUpToDate;
                    // Stop is disabled only for the date-limited count. The unlimited count above
                    // leaves it enabled.
                    AllowStopCommand = false;

                    observer.HandsCountToImport = await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount(minDatePlayed));

                    AllowStopCommand = true;
                }

                observer.PerformingProgresslessOperation = false;
                observer.CurrentOperationDescription = Properties.MainWindow.BuildStatsOperationDescription;

                // The description set just before is replaced right away, so the observer shows a
                // progressless preparing step. The FirstItemHandled handler later switches it to
                // determinate build progress.
                observer.PerformingProgresslessOperation = true;
                observer.CurrentOperationDescription = Properties.MainWindow.PreparingDatabase;

                observer.FirstItemHandled += () =>
                {
                    observer.PerformingProgresslessOperation = false;
                    observer.CurrentOperationDescription = Properties.MainWindow.BuildStatsOperationDescription;
                };

                await Task.Factory.StartNew(() => ImportHelper.BuildStats(
                    minDatePlayed == DateTime.MinValue ? unbuiltHandsProvider.GetUnbuiltHands() : unbuiltHandsProvider.GetUnbuiltHands(minDatePlayed), cancellationToken,
                    observer));

                // Stopped and completed are mutually exclusive here, and the build result string
                // is written in both cases.
                if (cancellationToken.IsCancellationRequested)
                {
                    IsStopped = true;
                }
                else
                {
                    IsImportCompleted = true;
                }

                // Speed is rounded to whole hands per second. For example, 1234 hands in 10 s
                // gives "1234 hands, 123 hands/s, 00:00:10".
                BuildStatsProgressResult = $"{Properties.MainWindow.BuildStats}: {observer.HandsProcessedCount} {Properties.MainWindow.Hands}, {observer.Speed.Rounded(0)} {Properties.MainWindow.HandsPerSecond}, {observer.ElapsedTime:hh\\:mm\\:ss}";

                IsBuildingStatistics = false;
                IsImporting = false;

                // After a date-limited build, older hands can remain unbuilt. In that case
                // IsStatsBuilt is false and UpdateStatus resets IsImportCompleted to false.
                UpdateStatus();
                CommandManager.InvalidateRequerySuggested();

                _ = Task.Factory.StartNew(() => global::Common.Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
            }
        }

        /// <summary>
        /// IsStatsBuilt is true only for a non-empty database with no unbuilt hands, so an empty
        /// database always reads as not built. IsImportCompleted can only be lowered here, never
        /// raised.
        /// </summary>
        private void UpdateStatus()
        {
            var unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();

            IsDatabaseEmpty = DatabaseService.IsDatabaseEmpty();
            IsStatsBuilt = !IsDatabaseEmpty && !unbuiltHandsProvider.HasUnbuiltHands();
            HasBuiltStatistics = unbuiltHandsProvider.HasBuiltHands();

            if (IsImportCompleted)
            {
                IsImportCompleted = IsStatsBuilt;
            }
        }

        private bool CanClearStatisticsCommandExecute()
        {
            // Clearing needs no run in progress, a non-empty database and at least one built hand.
            return !IsImporting && HasBuiltStatistics && !IsDatabaseEmpty;
        }

        private bool CanBuildStatisticsCommandExecute()
        {
            // Building needs no run in progress, a non-empty database and at least one unbuilt
            // hand.
            return !IsImporting && !IsDatabaseEmpty && !IsStatsBuilt;
        }
    }
}
