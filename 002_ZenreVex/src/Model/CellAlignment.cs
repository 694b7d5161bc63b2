using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Where a cell's content sits, centred by default. The WPF values are stored as their
    /// numbers, so the model loads where WPF is missing; Horizontal and Vertical give them back.
    /// </summary>
    [ProtoContract]
    public class CellAlignment
    {
        [ProtoMember(1, IsRequired = true)]
        public int HorizontalValue = (int)HorizontalAlignment.Center;

        [ProtoMember(2, IsRequired = true)]
        public int VerticalValue = (int)VerticalAlignment.Center;

        [ProtoIgnore]
        public HorizontalAlignment Horizontal
        {
            get { return (HorizontalAlignment)HorizontalValue; }
            set { HorizontalValue = (int)value; }
        }

        [ProtoIgnore]
        public VerticalAlignment Vertical
        {
            get { return (VerticalAlignment)VerticalValue; }
            set { VerticalValue = (int)value; }
        }
    }
}
