using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A container whose entity is of type T.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer where T : MultiEntity
    {
    }
}
