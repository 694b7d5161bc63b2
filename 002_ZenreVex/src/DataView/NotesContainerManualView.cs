/*
 * Builds a notes panel as a DockPanel: a header docked to the top with the group's title and a "+"
 * button docked to its right, and the notes list filling the rest. The list holds the player's
 * notes of filter 0 for the given group. Each click of the button inserts a new empty note at
 * position 0 and puts the caret before its first block, so new notes appear first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A notes panel of a popup: the group's title with a button adding a note, above the player's
    /// notes of that group.
    /// </summary>
    public class NotesContainerManualView : DockPanel
    {
        public StatNotesListView NotesList { get; }

        public NotesContainerManualView(string noteGroupTitle, Guid noteGroupId, List<Note> notes, NicknameRoom player, double minWidth, double maxWidth)
        {
            MinWidth = minWidth;
            MaxWidth = maxWidth;
            Background = ConfigNotes.I.Background.ToBrush();

            NotesList = new StatNotesListView(player, 0, notes, noteGroupId, noteGroupTitle);

            var addNoteButton = new Button { Content = "+", Padding = new Thickness(6, 0, 6, 0) };
            addNoteButton.Click += (s, e) => NotesList.InsertNote(NotesList.CreateEmptyNote(), 0).NoteBox.SetCaretBeforeFirstBlock();

            var header = new DockPanel().WithMargin(4, 2, 4, 2);
            DockPanel.SetDock(addNoteButton, Dock.Right);
            header.Children.Add(addNoteButton);
            header.Children.Add(new TextBlock { Text = noteGroupTitle }
                .WithFontOptions(new FontOptions { FontSize = ConfigNotes.I.NotesFontSize, Foreground = ConfigNotes.I.NotesForeground }));

            DockPanel.SetDock(header, Dock.Top);
            Children.Add(header);
            // Added last, so the DockPanel's last child fills the space under the header.
            Children.Add(NotesList);
        }
    }
}
