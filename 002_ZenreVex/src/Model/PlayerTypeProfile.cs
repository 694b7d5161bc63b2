using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named player type. Only stored; nothing in the program reads more than its name.
    /// </summary>
    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
    }
}
