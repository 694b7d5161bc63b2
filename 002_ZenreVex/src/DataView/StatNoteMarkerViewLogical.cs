/*
 * Draws a small marker that signals whether a player has notes for a given stat filter.
 * GetRootView builds a 5x5 rectangle and subscribes it to the NotesOnStatSaved event. Each time
 * notes are saved for the same filter id and player, the marker is shown if any saved note carries
 * this view's FilterId and collapsed otherwise.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Shapes;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public class StatNoteMarkerViewLogical : FrameworkElementLogical
    {
        public NicknameRoom Player { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int FilterId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // Hit testing is off so mouse input passes through the marker to the elements beneath
            // it.
            var rect = new Rectangle {
                Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
                Width = 5, Height = 5,
                IsHitTestVisible = false
            };
            SetProperties(rect);
            // Visibility changes only when a save event arrives, and each call to GetRootView adds
            // another subscription.
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(x => {
                // The static Equals also matches when both players are null.
                if (x.FilterId == FilterId && Equals(x.Player, Player))
                    rect.Visibility = x.PlayerNotes.Notes.Any(NoteHasSameFilterIdAsDataView) ? Visibility.Visible : Visibility.Collapsed;
            });
            return rect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool NoteHasSameFilterIdAsDataView(Note note)
        {
            return note.FilterId == FilterId;
        }
    }
}
