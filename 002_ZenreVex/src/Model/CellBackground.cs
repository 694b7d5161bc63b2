using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Background colour of a stats table cell, as a colour string. Protobuf member numbers are
    /// the stored format.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class CellBackground
    {
        [ProtoMember(1)]
        public string Background { get; set; }

        /// <summary>
        /// A new transparent background on each read, so callers may change it.
        /// </summary>
        public static CellBackground Default => new CellBackground { Background = "Transparent" };
    }
}
