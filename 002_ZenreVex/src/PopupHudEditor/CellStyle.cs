/*
 * Serializable style for a stats table cell, combining templatable font options and background
 * with the cell's vertical and horizontal alignment, using fixed protobuf field numbers.
 */
namespace ZenreVex.PopupHudEditor
{
    using System.Windows;
    using Common;
    using Model;
    using ProtoBuf;

    [ProtoContract]
    public class CellStyle
    {
        [ProtoMember(1)]
        public Templatable<FontOptions> FontOptions;

        [ProtoMember(2)]
        public VerticalAlignment VerticalAlignment;

        [ProtoMember(3)]
        public HorizontalAlignment HorizontalAlignment;

        [ProtoMember(4)]
        public Templatable<CellBackground> Background;
    }
}
