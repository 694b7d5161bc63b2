namespace ZenreVex.Common
{
    /// <summary>
    /// An element that knows the element holding it.
    /// </summary>
    public interface IHasParent
    {
        object Parent { get; set; }
    }
}
