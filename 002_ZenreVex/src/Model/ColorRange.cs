using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour for the values of a statistic that fall in Range.
    /// </summary>
    [ProtoContract]
    public class ColorRange
    {
        /// <summary>
        /// A colour name or #ARGB string.
        /// </summary>
        [ProtoMember(1)]
        public string Color;

        [ProtoMember(2)]
        public Range Range = new Range(0, 100);
    }
}
