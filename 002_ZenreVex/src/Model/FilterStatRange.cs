using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A condition on the acting player's statistic: the value of the filter FilterId must lie in
    /// Range, counted only once the player had at least MinOpportuniesCount opportunities.
    /// </summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Range Range = new Range(0, 100);

        [ProtoMember(3)]
        public int MinOpportuniesCount;
    }
}
