/*
 * Shows a player's last hands in a list. Each hand must meet the configured minimum final pot in
 * big blinds, and the list can be limited to hands with known cards. The constructor sets the
 * checkbox from config before it builds the list. The Checked and Unchecked handlers save the new
 * setting and rebuild the list. Each rebuild puts a new HandListView into the content control.
 */
using Common;

using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView {
    public partial class LastHandsDialogView : UserControl {
        public NicknameRoom Player { get; set; }
        public int MaxHandsCount { get; set; }
        public IEnumerable<NoteGroup> NoteGroups { get; set; }


        public LastHandsDialogView(NicknameRoom player, int maxHandsCount, IEnumerable<NoteGroup> noteGroups) {
            Player = player;
            MaxHandsCount = maxHandsCount;
            NoteGroups = noteGroups;

            this.InitializeComponent();
            CheckBoxShowdownsOnly.IsChecked = ConfigNotesIcon.I.ToShowOnlyWithShowdown;
            UpdateHandList(ConfigNotesIcon.I.ToShowOnlyWithShowdown);
        }

        private void CheckBoxShowdownsOnly_Checked(object sender, RoutedEventArgs e) {
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = true;
            ConfigNotesIcon.I.Save();
            UpdateHandList(true);
        }

        private void CheckBoxShowdownsOnly_Unchecked(object sender, RoutedEventArgs e) {
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = false;
            ConfigNotesIcon.I.Save();
            UpdateHandList(false);
        }

        private void UpdateHandList(bool onlyWithShowdown) {
            ILastHandsProvider handProvider = Workflow.Get<ILastHandsProvider>();

            IEnumerable<Hand> getLastHands;
            // The provider caps the hands at MaxHandsCount before the pot filter runs, so with a
            // cap of 50 and 10 hands below the minimum pot, 40 are shown.
            if (!onlyWithShowdown)
                getLastHands = handProvider.GetLastHands(Player, MaxHandsCount)
                    .Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB);
            else
                getLastHands = handProvider.GetLastHandsKnownCards(Player, MaxHandsCount)
                    .Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB);

            ContentControlHandList.Content = new HandListView(getLastHands, Player.Nickname, null, NoteGroups);
        }
    }
}
