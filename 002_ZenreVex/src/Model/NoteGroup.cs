using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of notes about players (a quick-note menu entry, a notes container on a page).
    /// </summary>
    [ProtoContract]
    public class NoteGroup
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string Title;
    }
}
