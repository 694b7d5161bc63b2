using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named font of the font dialog.
    /// </summary>
    [ProtoContract]
    public class TemplatedFont : MultiEntity
    {
        [ProtoMember(1)]
        public FontOptions FontOptions = FontOptions.Default;
    }
}
