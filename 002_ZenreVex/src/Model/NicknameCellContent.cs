using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows the player's nickname.
    /// </summary>
    [ProtoContract]
    public class NicknameCellContent : ProtoObject
    {
    }
}
