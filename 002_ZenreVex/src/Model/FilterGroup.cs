using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of hands or boards defined by a filter (e.g. "Top Pair", "Paired board"); statistics
    /// are broken down by these groups.
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        /// <summary>
        /// The filter a hand must hit to fall into the group.
        /// </summary>
        [ProtoMember(1)]
        public int FilterId;

        /// <summary>
        /// The short text shown for the group, e.g. "TP".
        /// </summary>
        [ProtoMember(2)]
        public string Abbreviation;

        /// <summary>
        /// A weak holding (shown among the losing groups of the diagram).
        /// </summary>
        [ProtoMember(3)]
        public bool IsWeak;

        /// <summary>
        /// The group's number in the compact statistics data.
        /// </summary>
        [ProtoMember(4)]
        public byte ShortId;
    }
}
