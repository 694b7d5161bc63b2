namespace ZenreVex.Common
{
    /// <summary>
    /// An object known by an integer id.
    /// </summary>
    public interface IHasId
    {
        int Id { get; }
    }
}
