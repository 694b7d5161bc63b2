using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand embedded in a note: its history and where it stands in the note's text.
    /// </summary>
    [ProtoContract]
    public class NotedHand
    {
        [ProtoMember(1)]
        public string Hh;

        /// <summary>
        /// Offset of the hand from the start of the note's document.
        /// </summary>
        [ProtoMember(2)]
        public int OffsetIndex;
    }
}
