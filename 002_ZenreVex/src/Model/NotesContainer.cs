using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat page item that lists the player's notes of one note group.
    /// </summary>
    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
        /// <summary>
        /// The note group shown.
        /// </summary>
        [ProtoMember(1)]
        public Guid Id;

        [ProtoMember(2)]
        public string NoteGroupTitle;
    }
}
