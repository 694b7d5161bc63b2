/*
 * Wraps each NicknameRoom in a PlayerItem once, in the constructor, then rebuilds Items from that
 * fixed list on every SearchText change. The dialog host listens for DialogSuccess or
 * DialogCanceled and reads DialogResult after success. Every search moves the selection to its
 * first hit, so OkCommand cannot execute when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Dialog that finds one player by nickname: the list shows the players whose nickname
    /// contains the search text, those starting with it first; OK returns the selected one.
    /// </summary>
    public class SearchPlayerDialogViewModel : ObservableObject, IDialogViewModel<SearchPlayerDialogViewModel.PlayerItem>
    {
        /// <summary>
        /// Built once from the constructor's players; later changes to the caller's sequence are
        /// not seen.
        /// </summary>
        private readonly List<PlayerItem> all;
        /// <summary>
        /// Starts empty, not null. IndexOf of an empty string is 0 for every nickname, so the first
        /// Search lists every player, sorted by Name.
        /// </summary>
        private string searchText = string.Empty;
        private List<PlayerItem> items;
        private PlayerItem selectedItem;

        /// <summary>
        /// The empty delegates let Ok and the cancel command raise the events without a null check.
        /// </summary>
        public event Action DialogSuccess = delegate { };

        public event Action DialogCanceled = delegate { };

        public SearchPlayerDialogViewModel(string watermark, IEnumerable<NicknameRoom> players)
        {
            Watermark = watermark;
            all = players.Select(x => new PlayerItem(x)).ToList();
            OkCommand = new RelayCommand(Ok, () => SelectedItem != null);
            CancelCommand = new RelayCommand(() => DialogCanceled());
            Search();
        }

        public string Watermark { get; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Null becomes empty, so the Trim in Search never fails.
                searchText = value ?? string.Empty;
                RaisePropertyChanged();
                Search();
            }
        }

        public List<PlayerItem> Items
        {
            get { return items; }
            private set
            {
                items = value;
                RaisePropertyChanged();
            }
        }

        public PlayerItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged();
            }
        }

        public PlayerItem DialogResult { get; private set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        private void Search()
        {
            // " ann " searches for "ann", while SearchText keeps the spaces the user typed.
            string text = searchText.Trim();
            // Hits are filtered on Nickname but sorted on Name. For the text "ann", "Annie" (index
            // 0) goes to group 0 and "Joanna" (index 2) to group 1, so Annie comes first; ties
            // within a group follow Name, ignoring case.
            Items = all.Select(x => new { Item = x, Index = x.Player.Nickname.IndexOf(text, StringComparison.OrdinalIgnoreCase) })
                       .Where(x => x.Index >= 0)
                       .OrderBy(x => x.Index == 0 ? 0 : 1)
                       .ThenBy(x => x.Item.Name, StringComparer.OrdinalIgnoreCase)
                       .Select(x => x.Item)
                       .ToList();
            // Null when no player hits, which turns OkCommand off.
            SelectedItem = Items.FirstOrDefault();
        }

        private void Ok()
        {
            // DialogResult stays null unless OK runs.
            DialogResult = SelectedItem;
            DialogSuccess();
        }

        /// <summary>
        /// A player in the list, shown as its nickname and room.
        /// </summary>
        public class PlayerItem
        {
            public PlayerItem(NicknameRoom player)
            {
                Player = player;
            }

            public NicknameRoom Player { get; }

            /// <summary>
            /// This is the text the list shows and the key that breaks ties in Search.
            /// </summary>
            public string Name => Player.ToString();
        }
    }
}
