using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows the value of a statistic: a filter's (StatCellContent of Filter) or
    /// an expression stat's (StatCellContent of ExpressionStat). Alignment is stored as its number
    /// so the model loads without WPF.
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

        [ProtoMember(9, IsRequired = true)]
        public int HorizontalAlignmentValue = (int)HorizontalAlignment.Center;

        [ProtoMember(10, IsRequired = true)]
        public int VerticalAlignmentValue = (int)VerticalAlignment.Center;

        [ProtoIgnore]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)HorizontalAlignmentValue; }
            set { HorizontalAlignmentValue = (int)value; }
        }

        [ProtoIgnore]
        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)VerticalAlignmentValue; }
            set { VerticalAlignmentValue = (int)value; }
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
