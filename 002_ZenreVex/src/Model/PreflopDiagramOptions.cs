using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat page item that shows the preflop diagram of a filter at one of the allowed sizes.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        /// <summary>
        /// Id of a PreflopDiagramSize.
        /// </summary>
        [ProtoMember(2)]
        public int SizeId;

        public PreflopDiagramOptions()
        {
        }

        public PreflopDiagramOptions(int filterId)
        {
            FilterId = filterId;
        }
    }
}
