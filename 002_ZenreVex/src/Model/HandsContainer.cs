using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat page item that lists the player's last hands.
    /// </summary>
    [ProtoContract]
    public class HandsContainer : ProtoObject
    {
    }
}
