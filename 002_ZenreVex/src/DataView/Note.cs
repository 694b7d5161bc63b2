using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One note on a player. FilterId 0 puts it in a notes panel of its group; any other FilterId
    /// ties it to the statistic of that filter.
    /// </summary>
    [ProtoContract]
    public class Note
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public int FilterId;

        [ProtoMember(3)]
        public Guid NoteGroupId;

        [ProtoMember(4)]
        public string NoteGroupName;

        [ProtoMember(5)]
        public NoteBoxData Data;

        [ProtoMember(6)]
        public DateTime Created = DateTime.Now;
    }
}
