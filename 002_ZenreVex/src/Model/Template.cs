using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named, saved style (font, border or background) that cells can use instead of their own.
    /// </summary>
    [ProtoContract]
    public class Template<T> : MultiEntity where T : class
    {
        [ProtoMember(1)]
        public T Value;
    }
}
