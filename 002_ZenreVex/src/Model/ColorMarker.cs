using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour the user marks players with; a marker also says whether such players are regulars.
    /// </summary>
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        /// <summary>
        /// A colour name or #ARGB string.
        /// </summary>
        [ProtoMember(2)]
        public string Color;

        [ProtoMember(3)]
        public string Description;

        [ProtoMember(4)]
        public bool IsReg;
    }
}
