using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell that shows a note mark when the player has notes (nothing otherwise).
    /// </summary>
    public class NotesIconViewLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData data;
        private readonly StatisticsViewContext context;

        public NotesIconViewLogical(StatisticsViewData data, StatisticsViewContext context)
        {
            this.data = data;
            this.context = context;
        }

        public override FrameworkElement GetRootView()
        {
            bool hasNotes = data.PlayerNotes?.Notes?.Any() ?? false;
            return new Rectangle
            {
                Width = 8,
                Height = 8,
                Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
                Visibility = hasNotes ? Visibility.Visible : Visibility.Hidden,
                ToolTip = hasNotes ? $"{data.PlayerNotes.Notes.Count} notes" : null
            };
        }
    }
}
