using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One cell of a stats table: where it sits (column, row and spans), how it looks and what it
    /// shows.
    /// </summary>
    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Column;

        [ProtoMember(2)]
        public int Row;

        [ProtoMember(3, IsRequired = true)]
        public int ColumnSpan = 1;

        [ProtoMember(4, IsRequired = true)]
        public int RowSpan = 1;

        /// <summary>
        /// TextCellContent, a StatCellContent or another cell content; null is an empty cell.
        /// </summary>
        [ProtoMember(5)]
        public ProtoObject Content;

        [ProtoMember(6)]
        public Templatable<CellBackground> Background;

        [ProtoMember(7)]
        public Templatable<BorderOptions> Border;

        [ProtoMember(8)]
        public SerializableThickness BorderThickness = new SerializableThickness();

        [ProtoMember(9)]
        public SerializableThickness Padding = new SerializableThickness();

        /// <summary>
        /// Null when the cell is always shown.
        /// </summary>
        [ProtoMember(10)]
        public DisplayOptions DisplayOptions;

        /// <summary>
        /// Keeps the display options out of the editor (set for cells of a locked pack).
        /// </summary>
        [ProtoMember(11)]
        public bool IsDisplayOptionsHidden;

        [ProtoMember(12)]
        public CellAlignment Alignment = new CellAlignment();

        [ProtoIgnore]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return Alignment.Horizontal; }
            set { Alignment.Horizontal = value; }
        }

        [ProtoIgnore]
        public VerticalAlignment VerticalAlignment
        {
            get { return Alignment.Vertical; }
            set { Alignment.Vertical = value; }
        }

        public StatsTableCell()
        {
        }

        public StatsTableCell(int column, int row, ProtoObject content)
        {
            Column = column;
            Row = row;
            Content = content;
        }

        /// <summary>
        /// The filter the cell's content shows, or null when it shows none.
        /// </summary>
        public int? ContentFilterId => (Content as IFilterContainer)?.FilterId ?? (Content as IMultiEntityContainer<Filter>)?.EntityId;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        /// <summary>
        /// True when the cell shows nothing: no content or an empty text.
        /// </summary>
        public bool IsContentDefault()
        {
            return Content == null || (Content is TextCellContent text && string.IsNullOrWhiteSpace(text.Text));
        }

        /// <summary>
        /// An empty cell with no span, background, border or padding of its own, which need not be
        /// drawn.
        /// </summary>
        public bool IsDefault()
        {
            return IsContentDefault() && ColumnSpan <= 1 && RowSpan <= 1
                   && Background == null && Border == null
                   && (BorderThickness == null || BorderThickness.IsDefault())
                   && (Padding == null || Padding.IsDefault());
        }
    }
}
