/*
 * Drives a hand replayer. It holds a list of parsed hands and an index into it, and wraps the
 * selected hand in a ReplayerHandViewModel that the view binds to. Commands step through the list,
 * switch the replayer profile, or load a pasted hand history. Every change of hand goes through
 * the CurrentHand setter, which notifies subscribers, rebuilds the window title and logs the hand
 * history. The two card-visibility toggles and the profile choice are saved to config, then the
 * current hand is rebuilt; the toggles also keep its state index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.PopupHudEditor;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using ZenreVex.Config;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Holds only a list of seat view models of its own type and a private Board card list; it
    /// declares no other members.
    /// </summary>
    public class ReplayerStateViewModel : ObservableObject
    {
        public List<ReplayerStateViewModel> Seats { get; set; }
        List<Card> Board { get; set; }
    }
    public class ReplayerViewModel : ObservableObject
    {
        /// <summary>
        /// Set from the constructor's third argument and passed to every ReplayerHandViewModel
        /// built for the hand list. A pasted hand gets the hero's nickname instead.
        /// </summary>
        readonly string rootDir;

        /// <summary>
        /// Replays hands[currentHandIndex] first; the previous/next commands step through hands.
        /// nicknameOnPrefferedSeat (the hero when null) sits at the bottom seat of every hand.
        /// </summary>
        public ReplayerViewModel(List<Hand> hands, int currentHandIndex, string nicknameOnPrefferedSeat)
        {
            rootDir = nicknameOnPrefferedSeat;
            Hands = hands;
            CurrentHandIndex = currentHandIndex;
            // The backing fields are set directly, so construction neither saves the config again
            // nor rebuilds a hand, which does not exist yet.
            showHerosCards = ConfigReplayer.I.ShowHerosCards;
            showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;
            // Falls back to a single default profile when no provider is registered or it has no
            // profile list.
            AvailableProfiles = Workflow.Get<ReplayerProfilesProvider>()?.Profiles ?? new List<ReplayerProfile> { ReplayerProfile.Default };
            setCommands();

            // currentHandIndex must be a valid index into hands, or this line throws. The starting
            // profile is the one the new hand view model picked.
            CurrentHand = new ReplayerHandViewModel(Hands[CurrentHandIndex], rootDir);
            CurrentReplayerProfile = CurrentHand.ReplayerProfile;
        }

        /// <summary>
        /// Set to null while a pasted hand is shown, which turns off previous/next stepping;
        /// CurrentHandIndex then keeps its old value.
        /// </summary>
        public List<Hand> Hands;
        public int CurrentHandIndex = 0;
        /// <summary>
        /// The empty delegate lets the CurrentHand setter raise the event with no null check.
        /// </summary>
        public event Action<ReplayerHandViewModel> CurrentHandChanged = delegate { };
        List<ReplayerProfile> availableProfiles;
        public List<ReplayerProfile> AvailableProfiles
        {
            get => availableProfiles;
            set => availableProfiles = value;
        }

        RectViewModel bounds;
        public RectViewModel Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                RaisePropertyChanged(nameof(Bounds));
            }
        }

        ReplayerHandViewModel currentHand = null;
        /// <summary>
        /// Reassigning the same instance does nothing. Any new instance raises CurrentHandChanged
        /// before Title and PropertyChanged are updated.
        /// </summary>
        public ReplayerHandViewModel CurrentHand
        {
            get { return currentHand; }
            set
            {
                if (currentHand == value)
                    return;

                currentHand = value;
                CurrentHandChanged(value);
                // Builds "SB/BB - TableName - DatePlayed". A blank table name drops its " -
                // TableName" part, giving "SB/BB - DatePlayed".
                Title = $"{value.Hand.SBAmount.RoundDeviation()}/{value.Hand.BBAmount.RoundDeviation()}{(string.IsNullOrWhiteSpace(value.Hand.TableName) ? null : " - " + value.Hand.TableName)} - {value.Hand.DatePlayed}";
                RaisePropertyChanged(nameof(CurrentHand));
                LogSessions.Replayer.LogMessage("CurrentHand changed. CurrentHand=\n" + CurrentHand?.Hand?.HH);

                if (currentHand == null)
                    LogSessions.Replayer.LogError("CurrentHand becomes null");
            }
        }

        bool showHerosCards;
        /// <summary>
        /// A change is written to ConfigReplayer and saved at once, then the current hand is
        /// rebuilt so the new visibility applies.
        /// </summary>
        public bool ShowHerosCards
        {
            get => showHerosCards;
            set
            {
                if (showHerosCards == value)
                    return;

                showHerosCards = value;
                ConfigReplayer.I.ShowHerosCards = value;
                ConfigReplayer.I.Save();

                UpdateCurrentHand();
                RaisePropertyChanged(nameof(ShowHerosCards));
            }
        }

        bool showOpponentsCards;
        /// <summary>
        /// Works the same way as ShowHerosCards but for the opponents' cards.
        /// </summary>
        public bool ShowOpponentsCards
        {
            get => showOpponentsCards;
            set
            {
                if (showOpponentsCards == value)
                    return;

                showOpponentsCards = value;
                ConfigReplayer.I.ShowOpponentsCards = value;
                ConfigReplayer.I.Save();

                UpdateCurrentHand();
                RaisePropertyChanged(nameof(ShowOpponentsCards));
            }
        }

        string title;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        ReplayerProfile currentReplayerProfile;
        /// <summary>
        /// Raises no change notification. It is set by the constructor and by switchProfile.
        /// </summary>
        public ReplayerProfile CurrentReplayerProfile
        {
            get { return currentReplayerProfile; }
            set { currentReplayerProfile = value; }
        }

        /// <summary>
        /// Stops auto-play of the current hand when the window closes, but only if the stop command
        /// allows it.
        /// </summary>
        public void OnReplayerClosed()
        {
            if (CurrentHand != null && CurrentHand.StopCommand.CanExecute(null))
                CurrentHand.StopCommand.Execute(null);
        }

        private void setCommands()
        {
            // The can-execute predicates are the only guard on the index arithmetic in
            // showPreviousHand and showNextHand.
            ShowPreviousHandCommand = new RelayCommand(showPreviousHand, canShowPreviousHand);
            ShowNextHandCommand = new RelayCommand(showNextHand, canShowNextHand);

            SwitchProfileCommand = new RelayCommand<ReplayerProfile>(switchProfile, canSwitchProfile);
        }

        RelayCommand<ReplayerProfile> switchProfileCommand;
        public RelayCommand<ReplayerProfile> SwitchProfileCommand
        {
            get { return switchProfileCommand; }
            set { switchProfileCommand = value; }
        }

        ICommand showNextHandCommand;
        public ICommand ShowNextHandCommand
        {
            get { return showNextHandCommand; }
            set { showNextHandCommand = value; }
        }

        ICommand showPreviousHandCommand;
        public ICommand ShowPreviousHandCommand
        {
            get { return showPreviousHandCommand; }
            set { showPreviousHandCommand = value; }
        }

        /// <summary>
        /// Each read of this property creates a new command instance.
        /// </summary>
        public ICommand SetHandCommand
        {
            get
            {
                return new RelayCommand(delegate
                {
                    // The dialog opens with the last previewed hand history already filled in.
                    var previewedHandHistory = new DialogService().ShowDialog<string>(new HandHistoryDialogViewModel() { HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory }, new OkCancelDialogView(new HandHistoryDialogView()), null);
                    // An empty or whitespace result is still saved, which clears the stored
                    // preview, and the current hand stays as it is.
                    if (string.IsNullOrWhiteSpace(previewedHandHistory))
                    {
                        ConfigPopupHudEditor.I.PreviewedHandHistory = previewedHandHistory;
                        ConfigPopupHudEditor.I.Save();
                        return;
                    }

                    LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + previewedHandHistory);
                    // If the text cannot be turned into a hand, nothing changes and the config is
                    // not updated.
                    var hand = Hand.FromHandHistory(previewedHandHistory, null, null, null, false);
                    if (hand == null)
                        return;

                    // Clearing the list makes canShowNextHand and canShowPreviousHand false, so
                    // stepping in either direction is off while a pasted hand is shown.
                    Hands = null;
                    // A pasted hand uses its hero's nickname, not rootDir.
                    CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname);
                    ConfigPopupHudEditor.I.PreviewedHandHistory = previewedHandHistory;

                    ConfigPopupHudEditor.I.Save();
                });
            }
        }

        private void showPreviousHand()
        {
            LogSessions.UserActions.LogMessage("Replayer: Show previous hand");
            // This relies on canShowPreviousHand having been true. At index 0 the next line would
            // read Hands[-1].
            CurrentHandIndex--;

            CurrentHand = new ReplayerHandViewModel(Hands[CurrentHandIndex], rootDir);
        }

        private void showNextHand()
        {
            LogSessions.UserActions.LogMessage("Replayer: Show next hand");
            // This relies on canShowNextHand. At the last index it would read past the end of the
            // list.
            CurrentHandIndex++;

            CurrentHand = new ReplayerHandViewModel(Hands[CurrentHandIndex], rootDir);
        }

        void switchProfile(ReplayerProfile profile)
        {
            // Choosing the profile already in use does nothing.
            if (CurrentReplayerProfile == profile)
                return;

            LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);
            CurrentReplayerProfile = profile;
            // Remembers the profile's RootDir for this hand's room, overwriting any earlier choice
            // for that room.
            ConfigReplayer.I.ReplayersForRooms.AddOrSet(CurrentHand.Hand.Room, profile.RootDir);
            ConfigReplayer.I.Save();
            // update CurrentHand for new profile
            CurrentHand = new ReplayerHandViewModel(CurrentHand.Hand, rootDir);
        }

        // reset current state
        private void UpdateCurrentHand()
        {
            if (CurrentHand == null)
                return;

            // The state index is read before the rebuild so the new view model opens at the same
            // step. Auto-play is stopped and is not restarted.
            int currentHandStateIndex = CurrentHand.CurrentHandStateIndex;
            bool isPlaying = CurrentHand.IsAutoPlaying;
            if (isPlaying)
                CurrentHand.StopCommand.Execute(null);

            CurrentHand = new ReplayerHandViewModel(CurrentHand.Hand, rootDir);
            // The stored index is assumed to still be valid for the rebuilt hand's HandStates,
            // because it is the same Hand.
            CurrentHand.SetHandState(CurrentHand.HandStates[currentHandStateIndex], false);
            CurrentHand.OnReplayerSizeChanged();
        }

        bool canShowNextHand()
        {
            // With 3 hands, index 1 gives 1 < 2, so the command is enabled; index 2 gives 2 < 2,
            // so it is disabled.
            return (Hands != null) && (CurrentHandIndex < Hands.Count - 1);
        }

        bool canShowPreviousHand()
        {
            return (Hands != null) && (CurrentHandIndex > 0);
        }

        bool canSwitchProfile(ReplayerProfile profile)
        {
            // Compares by reference, so only the profile already in use is disabled.
            return profile != CurrentReplayerProfile;
        }
    }
}
