using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The notes of one player on one statistic (its filter id), or in one notes group (filter id
    /// 0), newest first. The notes are saved when the window holding the list closes.
    /// </summary>
    public class StatNotesListView : StackPanel
    {
        private readonly NicknameRoom player;
        private readonly int filterId;
        private readonly Guid noteGroupId;
        private readonly string noteGroupName;
        private SaveNotesInWindowHelper saveHelper;

        /// <summary>
        /// Set when a note is added or a hand put into a note, which typing does not show.
        /// </summary>
        public bool RequiresSave { get; set; }

        public NoteView LastFocusedNoteView { get; private set; }

        public StatNotesListView(NicknameRoom player, int filterId, IEnumerable<Note> notes, Guid noteGroupId = default(Guid), string noteGroupName = null)
        {
            this.player = player;
            this.filterId = filterId;
            this.noteGroupId = noteGroupId;
            this.noteGroupName = noteGroupName;

            foreach (Note note in notes.OrderByDescending(x => x.Created))
                AddNoteView(note, Children.Count);

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public IEnumerable<NoteView> NoteViews => Children.OfType<NoteView>();

        public Note CreateEmptyNote()
        {
            return new Note { FilterId = filterId, NoteGroupId = noteGroupId, NoteGroupName = noteGroupName };
        }

        /// <summary>
        /// Shows the note at the index and adds it to the player's notes.
        /// </summary>
        public NoteView InsertNote(Note note, int index)
        {
            Workflow.Get<PlayerNotesProvider>().GetNotes(player).Notes.Add(note);
            RequiresSave = true;
            return AddNoteView(note, index);
        }

        /// <summary>
        /// Each note takes the text and hands of its box and notes left empty are dropped; nothing
        /// is written when no note changed.
        /// </summary>
        public void Save()
        {
            if (!RequiresSave && !NoteViews.Any(x => x.NoteBox.IsDirty))
                return;

            var provider = Workflow.Get<PlayerNotesProvider>();
            PlayerNotes playerNotes = provider.GetNotes(player);
            foreach (NoteView noteView in NoteViews)
            {
                if (noteView.NoteBox.GetIsEmpty())
                    playerNotes.Notes.Remove(noteView.Note);
                else
                    noteView.Note.Data = new NoteDocumentConverter(player.Nickname).Convert(noteView.NoteBox.Document);
                noteView.NoteBox.IsDirty = false;
            }

            provider.Save(playerNotes, filterId);
            RequiresSave = false;
        }

        private NoteView AddNoteView(Note note, int index)
        {
            var noteView = new NoteView(note, player.Nickname);
            noteView.NoteBox.GotFocus += (s, e) => LastFocusedNoteView = noteView;
            Children.Insert(index, noteView);
            return noteView;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Window window = this.FindParentWindow();
            if (window == null)
                return;

            saveHelper = SaveNotesInWindowHelper.GetInstance(window);
            if (saveHelper == null)
                SaveNotesInWindowHelper.SetInstance(window, saveHelper = new SaveNotesInWindowHelper(window));
            saveHelper.Saving += Save;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (saveHelper != null)
                saveHelper.Saving -= Save;
            saveHelper = null;
        }
    }
}
