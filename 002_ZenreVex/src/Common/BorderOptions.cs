using System;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Border of a popup element or stats table cell: a colour and the thickness of each drawn
    /// edge. Which edges are drawn is kept by the owner (a cell's own border thickness). A new
    /// one has no brush and no thickness. Protobuf member numbers are the stored format.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BorderOptions
    {
        [ProtoMember(1)]
        public string Brush { get; set; }

        [ProtoMember(2)]
        public double EdgeValue { get; set; }

        /// <summary>
        /// All four edges at EdgeValue. Not stored; ProtoIgnore keeps protobuf from looking at the
        /// WPF type, so entities load where WPF is missing.
        /// </summary>
        [ProtoIgnore]
        public Thickness BorderThickness => new Thickness(EdgeValue);
    }
}
