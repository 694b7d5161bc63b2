using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows an icon when the player has notes.
    /// </summary>
    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }
}
