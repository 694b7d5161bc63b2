using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Raised after a player's notes are saved; the note markers of the statistic cells follow it.
    /// </summary>
    public class NotesOnStatSaved : CompositePresentationEvent<NotesSavedEventArgs>
    {
    }
}
