/*
 * Builds one note's view as a bordered panel coloured from ConfigNotes, holding the note's
 * creation date above an editable NoteBox. The box's document is rebuilt from the stored
 * NoteBoxData by a NoteDocumentConverter for the given hero name. The border is drawn only at the
 * bottom, which separates the notes stacked in a list.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One note of a notes list: its date above its text and hands, drawn as ConfigNotes says.
    /// </summary>
    public class NoteView : Border
    {
        public Note Note { get; }

        public NoteBox NoteBox { get; }

        public NoteView(Note note, string heroname)
        {
            Note = note;
            Background = ConfigNotes.I.Background.ToBrush();
            BorderBrush = ConfigNotes.I.SeparatorBrush.ToBrush();
            BorderThickness = new Thickness(0, 0, 0, 1);
            Padding = new Thickness(4);

            NoteBox = new NoteBox
            {
                Heroname = heroname,
                Background = ConfigNotes.I.Background.ToBrush(),
                BorderThickness = new Thickness(0),
                FontSize = ConfigNotes.I.NotesFontSize,
                Foreground = ConfigNotes.I.NotesForeground.ToBrush()
            };
            NoteBox.SetDocument(new NoteDocumentConverter(heroname).Convert(note.Data));

            // The "g" format shows the date as short date and short time in the current culture.
            Child = new StackPanel().WithChildren(
                new TextBlock { Text = note.Created.ToString("g") }
                    .WithFontOptions(new FontOptions { FontSize = ConfigNotes.I.DateFontSize, Foreground = ConfigNotes.I.DateForeground }),
                NoteBox);
        }
    }
}
