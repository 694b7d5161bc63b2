/*
 * A hands-counter table cell kept with protobuf: it names its filter by id, holds font options and
 * an alignment object, and exposes that object's two axes as separate properties that read and
 * write it.
 */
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

        [ProtoMember(3)]
        public CellAlignment Alignment = new CellAlignment();

        /// <summary>
        /// Ignored by protobuf, since the value is already stored through Alignment as member 3.
        /// </summary>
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
    }
}
