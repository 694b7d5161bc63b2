using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Drag data of a new postflop diagram dropped on a stats table: the filter it shows and how
    /// many columns and rows of the table it spans.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDragInfo
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public int ColumnSpan = 1;

        [ProtoMember(3)]
        public int RowSpan = 1;
    }
}
