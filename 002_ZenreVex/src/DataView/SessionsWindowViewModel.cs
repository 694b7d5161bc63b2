/*
 * Drives a sessions window that holds a cash list and a tournament list, and shows whichever one
 * the mode flag picks through SelectedSessions. Both lists share the same date range, player
 * source and stats object. Picking a player or alias, changing the date range, or switching mode
 * stores that choice in ConfigSessions and saves it. It then loads only the list on show and marks
 * the other as not loaded, so that list loads when the mode switches to it. The constructor
 * restores the last saved choices.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : ObservableObject, IPlayerDialogObserver
    {
        private ReportDateRangeViewModel _dateRange;
        public ReportDateRangeViewModel DateRange
        {
            get => _dateRange;
            set
            {
                _dateRange = value;
                RaisePropertyChanged(nameof( DateRange ));
            }
        }
        
        private CashSessionsViewModel _cashSessions;
        public CashSessionsViewModel CashSessions
        {
            get => _cashSessions;
            set
            {
                _cashSessions = value;
                RaisePropertyChanged(nameof( CashSessions ));
            }
        }
        
        private TournamentSessionsViewModel _tournamentSessions;
        public TournamentSessionsViewModel TournamentSessions
        {
            get => _tournamentSessions;
            set
            {
                _tournamentSessions = value;
                RaisePropertyChanged(nameof( TournamentSessions ));
            }
        }
        
        private PlayerDialogViewModel _playerDialog;
        public PlayerDialogViewModel PlayerDialog
        {
            get => _playerDialog;
            set
            {
                _playerDialog = value;
                RaisePropertyChanged(nameof( PlayerDialog ));
            }
        }
        
        private NavigationMenuViewModel _navigationMenu;
        public NavigationMenuViewModel NavigationMenu
        {
            get => _navigationMenu;
            set
            {
                _navigationMenu = value;
                RaisePropertyChanged(nameof( NavigationMenu ));
            }
        }
        
        private PlayersRepository _playersRepository;

        /// <summary>
        /// Restores the date range, the shown list and the player or alias chosen last
        /// (ConfigSessions).
        /// </summary>
        public SessionsWindowViewModel()
        {
            _playersRepository = Workflow.Get<PlayersRepository>();
            NavigationMenu = new NavigationMenuViewModel(Properties.Common.Sessions);
            PlayerDialog = new PlayerDialogViewModel(this);

            // With no saved range the window starts at all time; both lists receive this same
            // ReportDateRange instance.
            ReportDateRange dateRange = ConfigSessions.I.DateRange ?? new ReportDateRange { AllTime = true };
            DateRange = new ReportDateRangeViewModel(dateRange);
            DateRange.DateRangeChanged += ReloadRange;

            CashSessions = new CashSessionsViewModel { ReportDateRange = dateRange };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = dateRange };

            // Sets the field rather than the property, so the setter's reload and config save do
            // not run before any player is chosen.
            _isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;

            // A saved alias takes precedence over a saved player. If neither is found, nothing
            // loads until the user picks one. LoadStats is not awaited, so the constructor returns
            // while loading continues.
            PlayerAliasViewModel alias = PlayerDialog.Aliases.FirstOrDefault(x => x.Model.Id == ConfigSessions.I.LastSelectedAliasId);
            if (alias != null)
            {
                PlayerDialog.SelectedObject = alias;
                LoadStats(alias.Model);
            }
            else if (ConfigSessions.I.LastSelectedPlayer.HasValue)
            {
                PlayerDialog.SelectedObject = ConfigSessions.I.LastSelectedPlayer.Value;
                LoadStats(ConfigSessions.I.LastSelectedPlayer.Value);
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof( IsLoading ));
            }
        }

        private bool _isTourneysMode;
        public bool IsTourneysMode
        {
            get => _isTourneysMode;
            set
            {
                // Assigning the current mode again returns here, so no reload or save happens.
                if( _isTourneysMode == value ) return;

                _isTourneysMode = value;
                
                RaisePropertyChanged(nameof( IsTourneysMode ));
                
                ReloadSessions();
            }
        }

        public ISessionsViewModel SelectedSessions
        {
            // The cast gives the conditional expression a common type, since the two list view
            // models are different classes.
            get => IsTourneysMode ? TournamentSessions : (ISessionsViewModel)CashSessions;
        }
        
        /// <summary>
        /// IsLoading covers only the stats fetch, not the list load that follows. When the fetch
        /// yields null, both lists keep their previous stats and player source. Both lists are
        /// flagged not loaded, but only the shown one loads now.
        /// </summary>
        private async void LoadStats(IPlayersProvider playersProvider)
        {
            IsLoading = true;

            var psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            
            IsLoading = false;

            if (psd == null)
                return;
            
            CashSessions.Psd = psd;
            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;
            TournamentSessions.Psd = psd;

            CashSessions.Players = playersProvider;
            TournamentSessions.Players = playersProvider;

            await SelectedSessions.Load();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // Clears the saved player so that on the next start the constructor restores this
            // alias instead.
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.LastSelectedPlayer = default;
            
            ConfigSessions.I.Save();

            LoadStats(alias);
        }
        
        public void OnPlayerSelected(NicknameRoom player)
        {
            // Zero clears the alias choice, so the constructor falls through to the saved player
            // unless an alias has Id 0.
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.LastSelectedPlayer = player;
            
            ConfigSessions.I.Save();
            
            LoadStats(player);
        }

        /// <summary>
        /// Runs on DateRangeChanged. It saves the range, gives it to both lists and marks both
        /// stale, then reloads only the one on show.
        /// </summary>
        private async void ReloadRange( ReportDateRange dateRange )
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();
            
            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;
            
            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;

            await SelectedSessions.Load();
        }

        private async void ReloadSessions()
        {
            // Loads the newly shown list only when it is stale, so switching back and forth reuses
            // data that is already loaded. The mode is saved only after that load has finished.
            if (!SelectedSessions.IsLoaded)
                await SelectedSessions.Load();
            
            ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
            ConfigSessions.I.Save();
        }
    }
}
