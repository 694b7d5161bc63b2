/*
 * Lets cell content expose rectangles for resizing and highlighting, and attach to its parent
 * stats table cell.
 */
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor {
    public interface IResizableCellContent {
        RectViewModel ResizingContainerBounds { get; set; }
        StatsTableCellViewModel ParentCell { get; set; }
        RectViewModel HighlightingRectBounds { get; set; }
        /// <summary>
        /// ParentCell can also be assigned directly through its setter.
        /// </summary>
        void SetParentCell(StatsTableCellViewModel vell);
    }
}
