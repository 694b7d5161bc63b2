namespace ZenreVex.Model
{
    /// <summary>
    /// Something that shows one multi-entity (a filter, an expression stat ...), referred to by id.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; set; }
    }
}
