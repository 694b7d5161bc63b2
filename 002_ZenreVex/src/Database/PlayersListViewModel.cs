/*
 * Builds the players list from PlayersRepository, pairing each player with base stats from
 * PlayersBaseStatsRepository and a flag for whether the player has notes. Load replaces the whole
 * list and then signals both tab lists to refresh. CashPlayers and TournamentPlayers run their
 * filter over that list again on every read. Replacing a filter object signals only its own tab.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players of the database, once for the cash tab and once for the tournaments tab, each
    /// narrowed by its filter; a double click on a row opens the player's main popup.
    /// </summary>
    public class PlayersListViewModel : ObservableObject
    {
        /// <summary>
        /// Unfiltered; Load swaps in a new list rather than editing this one, so a read sees either
        /// the old list or the new one.
        /// </summary>
        private List<PlayerInListViewModel> players = new List<PlayerInListViewModel>();
        private PlayersCashFilter cashFilter = new PlayersCashFilter();
        private PlayersTournametnsFilter tournamentsFilter = new PlayersTournametnsFilter();

        public PlayersListViewModel()
        {
            OpenMainPopupCommand = new RelayCommand<PlayerInListViewModel>(OpenMainPopup);
        }

        public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand { get; }

        public PlayersCashFilter CashFilter
        {
            get => cashFilter;
            set
            {
                cashFilter = value;
                RaisePropertyChanged();
                // The getters recompute, so the view must be told to reread. Changing a range
                // inside the current filter object raises nothing, because the filter's fields do
                // not notify.
                RaisePropertyChanged(nameof(CashPlayers));
            }
        }

        public PlayersTournametnsFilter TournamentsFilter
        {
            get => tournamentsFilter;
            set
            {
                tournamentsFilter = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(TournamentPlayers));
            }
        }

        /// <summary>
        /// Returns a new list on each read, checking every player against the filter.
        /// </summary>
        public List<PlayerInListViewModel> CashPlayers => players.Where(x => x.HitsFilter(CashFilter)).ToList();

        public List<PlayerInListViewModel> TournamentPlayers => players.Where(x => x.HitsFilter(TournamentsFilter)).ToList();

        /// <summary>
        /// Reads the players with their winnings, base stats and whether they have notes.
        /// </summary>
        public void Load()
        {
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();
            var notes = Workflow.Get<PlayerNotesProvider>();
            players = Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x =>
            {
                var player = new PlayerInListViewModel();
                // Get does not wait for the base stats to load, so it yields null when they are
                // not read yet or the player is not in the table. GetNotes caches an empty notes
                // object for each player without notes, so this step fills the notes cache with
                // every player.
                player.Update(x, baseStats.Get(x.Player.Nickname, x.Player.Room), notes.GetNotes(x.Player).Notes.Count > 0);
                return player;
            }).ToList();
            RaisePropertyChanged(nameof(CashPlayers));
            RaisePropertyChanged(nameof(TournamentPlayers));
        }

        private static void OpenMainPopup(PlayerInListViewModel player)
        {
            StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, null, new StatisticsViewContext());
        }
    }
}
