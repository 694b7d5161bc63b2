using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows the value of a statistic: a filter's (StatCellContent of Filter) or
    /// an expression stat's (StatCellContent of ExpressionStat).
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    public class StatCellContent : ProtoObject, IMultiEntityContainer, IPopupAssignable
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        /// <summary>
        /// Null uses the default font.
        /// </summary>
        [ProtoMember(2)]
        public FontOptions FontOptions;

        /// <summary>
        /// Colours the value by the range it falls in.
        /// </summary>
        [ProtoMember(3)]
        public List<ColorRange> ColorRanges = new List<ColorRange>();

        /// <summary>
        /// The filter whose value picks the colour; 0 uses the cell's own value.
        /// </summary>
        [ProtoMember(4)]
        public int ColorRangesDependancyId;

        [ProtoMember(5)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(6)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(7)]
        public bool DoNotShowVsHeroStatInScopes;

        [ProtoMember(8)]
        public bool DoNotSubstituteByVsHeroStat;

        [ProtoMember(9)]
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

        public StatCellContent()
        {
        }

        public StatCellContent(int entityId)
        {
            EntityId = entityId;
        }
    }
}
