using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The stored form of a note's rich text: the document as XAML without the embedded hands, and
    /// the hands with their offsets (NoteDocumentConverter).
    /// </summary>
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands = new List<NotedHand>();
    }
}
