using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named background of the background dialog.
    /// </summary>
    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
        [ProtoMember(1)]
        public CellBackground Background = CellBackground.Default;
    }
}
