using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat cell of an entity of type T; the type tells how the value is worked out.
    /// </summary>
    [ProtoContract]
    public class StatCellContent<T> : StatCellContent, IMultiEntityContainer<T> where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity) : base(entity?.Id ?? 0)
        {
        }
    }
}
