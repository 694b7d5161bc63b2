using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that counts the hands of a filter.
    /// </summary>
    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions;

        [ProtoMember(3, IsRequired = true)]
        public int HorizontalAlignmentValue = (int)HorizontalAlignment.Center;

        [ProtoMember(4, IsRequired = true)]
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
    }
}
