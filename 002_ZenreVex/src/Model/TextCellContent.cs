using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell with fixed text, optionally coloured by the value of a filter.
    /// </summary>
    [ProtoContract]
    public class TextCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public string Text;

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions;

        [ProtoMember(3)]
        public List<ColorRange> ColorRanges = new List<ColorRange>();

        /// <summary>
        /// The filter whose value picks the colour; 0 leaves the font colour as it is.
        /// </summary>
        [ProtoMember(4)]
        public int ColorRangesDependancyId;

        [ProtoMember(5)]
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

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }
    }
}
