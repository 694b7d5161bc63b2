using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows the postflop diagram (hand strength groups) of a filter.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }
    }
}
