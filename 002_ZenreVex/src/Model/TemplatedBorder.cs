using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named border of the border dialog.
    /// </summary>
    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
        [ProtoMember(1)]
        public BorderOptions BorderOptions = new BorderOptions();
    }
}
