/*
 * Builds note content and decides which player notes and note markers are shown. CreateNoteBoxData
 * puts optional text and an optional hand view into a one-paragraph flow document and hands it to
 * NoteDocumentConverter. GetNotesToShow picks a container's notes by group id, or by group name
 * when no popup or HUD notes container claims the note's id. NotesContainerViewLogical feeds that
 * selection into a container view. StatNoteMarkerVisibilityController adds a small rectangle to
 * the owner's grid at most once, either on first load when the statistic already has notes or on
 * the first matching notes-saved event, and later saves toggle its visibility.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace ZenreVex.DataView
{
    public class NotesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoteBoxData CreateNoteBoxData(string text, ParseAndProcess.Hand hand, string heroname)
        {
            // The text run comes first and the hand view second, with a line break only when both
            // exist. With text and a hand the paragraph holds Run, LineBreak, container; with only
            // a hand it holds just the container.
            FlowDocument document = new FlowDocument();
            Paragraph paragraph = new Paragraph();
            document.Blocks.Add(paragraph);

            if (text != null)
            {
                paragraph.Inlines.Add(new Run(text));
            }

            if (hand != null)
            {
                if (text != null)
                {
                    paragraph.Inlines.Add(new LineBreak());
                }

                // The hand is embedded as a live HandView control, so the converter receives a UI
                // element inside the document, not plain text.
                paragraph.Inlines.Add(new InlineUIContainer(new HandView(hand, heroname, null, null, true, true)));
            }

            return new NoteDocumentConverter(heroname).Convert(document);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Note> GetNotesToShow(string noteGroupName, Guid noteGroupId, List<Note> notes, StatisticsViewContext context)
        {
            // Built lazily on the first note that needs the name fallback, then reused for the
            // rest of the enumeration.
            List<NotesContainer> notesContainers = null;

            // Notes with a non-zero filter id belong to statistics and are skipped. As an
            // iterator, this runs only when the caller enumerates the result.
            foreach (var note in notes.Where(x => x.FilterId == 0))
            {
                // An id match is shown regardless of name or editor preview.
                if (note.NoteGroupId == noteGroupId)
                {
                    yield return note;
                    continue;
                }

                // In the editors preview, name-only matches are never shown.
                if (note.NoteGroupName != noteGroupName || context.IsEditorsPreview)
                {
                    continue;
                }

                if (notesContainers == null)
                {
                    // Union drops duplicate containers. A null HudProfile adds nothing, so only
                    // the popup profile's containers are checked.
                    notesContainers = context.PopupProfile.Popup.GetAllNotesContainers().Union(context.HudProfile?.Popup.GetAllNotesContainers() ?? new List<NotesContainer>()).ToList();
                }

                // A note that matches only by group name is shown here only when no notes
                // container in either profile has an id equal to the note's group id.
                if (notesContainers.All(x => x.Id != note.NoteGroupId))
                {
                    yield return note;
                }
            }
        }
    }

    /// <summary>
    /// Produces the view for one notes container of one player, given a minimum width and unbounded
    /// maximum width.
    /// </summary>
    public class NotesContainerViewLogical : FrameworkElementLogical
    {
        private readonly NotesContainer notesContainer;
        private readonly StatisticsViewData playerData;
        private readonly StatisticsViewContext context;
        private readonly double minWidth;

        public NotesContainerViewLogical(NotesContainer notesContainer, StatisticsViewData playerData, StatisticsViewContext context, double minWidth)
        {
            this.notesContainer = notesContainer;
            this.playerData = playerData;
            this.context = context;
            this.minWidth = minWidth;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // A player without a notes record gets an empty list instead of a null.
            return new NotesContainerManualView(notesContainer.NoteGroupTitle, notesContainer.Id,
                (playerData.PlayerNotes != null
                    ? NotesHelper.GetNotesToShow(notesContainer.NoteGroupTitle, notesContainer.Id, playerData.PlayerNotes.Notes, context).ToList()
                    : new List<Note>()), playerData.Player, minWidth, double.PositiveInfinity);
        }
    }

    public class StatNoteMarkerVisibilityController
    {
        /// <summary>
        /// Attached property that lets a controller instance be stored on, and read back from, an
        /// element.
        /// </summary>
        public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached("StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController), new PropertyMetadata((PropertyChangedCallback)null));
        private readonly FrameworkElement ownerOfMarker;
        private readonly int filterId;
        private readonly int markerRow;
        private readonly int markerColumn;
        private readonly int markerColumnSpan;
        private readonly int markerRowSpan;
        private readonly NicknameRoom nicknameRoom;
        private readonly StatisticsViewData statisticsViewData;
        /// <summary>
        /// Guards against adding the rectangle twice. marker stays null until the rectangle is
        /// added.
        /// </summary>
        private bool markerAddedToPanel = false;
        private Rectangle marker;

        /// <summary>
        /// The marker goes into the owner's grid when the owner is loaded (if the statistic has
        /// notes) and follows the notes saved on this statistic of the player.
        /// </summary>
        public StatNoteMarkerVisibilityController(FrameworkElement ownerOfMarker, StatisticsViewData statisticsViewData, int filterId,
            int markerRow, int markerColumn, int markerColumnSpan, int markerRowSpan)
        {
            this.ownerOfMarker = ownerOfMarker;
            this.statisticsViewData = statisticsViewData;
            this.filterId = filterId;
            this.markerRow = markerRow;
            this.markerColumn = markerColumn;
            this.markerColumnSpan = markerColumnSpan;
            this.markerRowSpan = markerRowSpan;
            // Captured once and compared with the player of each saved-notes event.
            nicknameRoom = statisticsViewData.Player;

            // The Loaded handler removes itself after the first load. The event subscription stays
            // for the controller's lifetime.
            ownerOfMarker.Loaded += FrameworkElement_OnLoaded;
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(NotesManagerOnNotesSaved);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject obj)
        {
            return (StatNoteMarkerVisibilityController)obj.GetValue(StatNoteMarkerVisibilityControllerProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value)
        {
            obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotesManagerOnNotesSaved(NotesSavedEventArgs newNote)
        {
            // Events for another statistic or another player are ignored. Static Equals tolerates
            // a null player on either side.
            if (newNote.FilterId == filterId && Equals(newNote.Player, nicknameRoom))
            {
                // If the statistic had no notes at load, the first save for it creates the marker
                // here.
                if (!markerAddedToPanel)
                    marker = AddMarkerAndCheckVisibility();

                // Visibility is recomputed from the current notes, so removing the last note on
                // this filter collapses the marker.
                marker.Visibility = statisticsViewData.PlayerNotes.Notes.Any(a => a.FilterId == filterId) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means a later reload does not add a second marker.
            ownerOfMarker.Loaded -= FrameworkElement_OnLoaded;

            // Missing view data or a missing filter set counts as having no notes.
            var needMarkerVisibility = statisticsViewData?.FilterIdsWithNotes?.Contains(filterId) ?? false;

            if (!needMarkerVisibility) return;

            if (!markerAddedToPanel)
                marker = AddMarkerAndCheckVisibility();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rectangle AddMarkerAndCheckVisibility()
        {
            // A 5 by 5 square pinned to the cell's top-right corner. It is not hit-testable, so
            // clicks reach the cell beneath.
            Rectangle statNoteMarker = new Rectangle
            {
                Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
                Width = 5,
                Height = 5,
                IsHitTestVisible = false,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right
            };

            // The marker goes into the nearest Grid ancestor of the owner, at the owner's row and
            // column spans.
            ownerOfMarker.FindParent<Grid>().AddChild(statNoteMarker, markerRow, markerColumn, markerColumnSpan, markerRowSpan, 1);

            markerAddedToPanel = true;

            return statNoteMarker;
        }
    }
}
