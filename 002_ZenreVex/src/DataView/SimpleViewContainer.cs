/*
 * Shows a player's notes for one statistic filter and lets the user add notes or drop hands into
 * them. The constructor builds the notes list from the player notes whose FilterId matches.
 * OnApplyTemplate then wires the template's hands menu, which is fed by the player's last 50
 * hands, and its add-note button. Choosing a hand puts it into the last focused note, or into a
 * new top note when none has focus, and marks the list for saving. Clicking the list or adding a
 * note pins the parent window if it can be pinned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;
using NicknameRoom = ZenreVex.Poker.NicknameRoom;

namespace ZenreVex.DataView
{
    public class StatNotesDialogView : Control
    {
        private readonly StatisticsViewData viewData;
        private readonly StatisticsViewContext _statisticsViewContext;
        private int _filterId;
        /// <summary>
        /// Maximum number of recent hands requested for the hands menu.
        /// </summary>
        private const int HandsLoadLimit = 50;

        /// <summary>
        /// The notes of the player on the statistic of filterId, in a list that pins its window
        /// when clicked.
        /// </summary>
        public StatNotesDialogView(StatisticsViewData viewData, StatisticsViewContext statisticsViewContext, int filterId)
        {
            this.viewData = viewData;
            _statisticsViewContext = statisticsViewContext;
            _filterId = filterId;
            // With no PlayerNotes the list starts empty instead of failing on null.
            StatNotesList = new StatNotesListView(viewData.Player, filterId,
                viewData.PlayerNotes?.Notes.Where(x => x.FilterId == filterId) ?? Enumerable.Empty<Note>());
            StatNotesList.PreviewMouseDown += OnStatNotesListMouseDown;
        }

        public static readonly DependencyProperty StatNotesListProperty = DependencyProperty.Register(
            "StatNotesList", typeof(StatNotesListView), typeof(StatNotesDialogView), new PropertyMetadata(default(StatNotesListView), null));

        /// <summary>
        /// Filter id of notes bound to the stat data
        /// </summary>
        public int FilterId
        {
            get => _filterId;
            // Setting this after construction does not refilter StatNotesList, which was built
            // with the constructor's filterId.
            set => _filterId = value;
        }

        /// <summary>
        /// Looked up in the template on every access, and used below without a null check, so the
        /// template must define both parts.
        /// </summary>
        private Button AddNoteButton => GetTemplateChild("PART_AddNoteButton") as Button;
        private HandsMenu HandsMenu => GetTemplateChild("PART_HandsMenu") as HandsMenu;

        public StatNotesListView StatNotesList
        {
            get { return (StatNotesListView) GetValue(StatNotesListProperty); }
            set { SetValue(StatNotesListProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Kept as a delegate so the menu can fetch hands itself. It is also called once right
            // away, so a player with no hands gets the menu collapsed.
            HandsMenu.GetSourceHands = () => Workflow.Get<ILastHandsProvider>().GetLastHands(viewData.Player, HandsLoadLimit);
            if (!HandsMenu.GetSourceHands() .Any())
                HandsMenu.Visibility = Visibility.Collapsed;
            HandsMenu.HandViewAdded += hv =>
            {
                hv.PreviewMouseLeftButtonUp += (s, e) =>
                {
                    // With no focused note, a new empty note goes to index 0, the hand is placed
                    // at its caret, and the caret then moves before the first block.
                    if (StatNotesList.LastFocusedNoteView == null)
                    {
                        var noteView = StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0);
                        noteView.NoteBox.InsertHand(hv.Hand, noteView.NoteBox.CaretPosition);
                        noteView.NoteBox.SetCaretBeforeFirstBlock();
                    }
                    else
                        StatNotesList.LastFocusedNoteView.NoteBox.InsertHand(hv.Hand,
                            StatNotesList.LastFocusedNoteView.NoteBox.CaretPosition);

                    // Set in both branches, because either way a note's content changed.
                    StatNotesList.RequiresSave = true;

                    HandsMenu.CloseMenu();
                    // Made visible in case no note had been shown before this hand was added.
                    StatNotesList.Visibility = Visibility.Visible;
                };
            };
            AddNoteButton.Click += (sender, args) =>
            {
                // The button hides itself once it has added a note.
                AddNoteButton.Visibility = Visibility.Collapsed;
                StatNotesList.Visibility = Visibility.Visible;
                StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0).NoteBox.SetCaretBeforeFirstBlock();
                PinableWindowHelper.PinIfPinable(this.FindParentWindow());
            };

            // Uses the player's own nickname as the hero for the hand views the menu shows.
            HandsMenu.Heroname = viewData.Player.Nickname;
        }

        private void OnStatNotesListMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown fires before the list's children handle the click, so any click
            // inside the list pins the window.
            PinableWindowHelper.PinIfPinable(StatNotesList.FindParentWindow());
        }
    }
}
