using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell that shows a note mark when the player has notes; a click on it opens the
    /// player's last hands.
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
            var mark = new Rectangle
            {
                Width = 8,
                Height = 8,
                Fill = hasNotes ? BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush) : Brushes.Transparent,
                Cursor = Cursors.Hand,
                ToolTip = hasNotes ? $"{data.PlayerNotes.Notes.Count} notes" : null
            };
            // A click lists the player's last hands, to add one of them to a note.
            mark.MouseLeftButtonUp += delegate
            {
                new MaterialWindow
                {
                    Title = data.Nickname,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Content = new LastHandsDialogView(data.Player, LastHandsCount, context.NoteGroups)
                }.Show();
            };
            return mark;
        }

        private const int LastHandsCount = 100;
    }
}
