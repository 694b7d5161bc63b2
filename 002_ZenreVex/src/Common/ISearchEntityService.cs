namespace ZenreVex.Common
{
    /// <summary>
    /// Lets the user find one entity of type T; null when the search is cancelled.
    /// </summary>
    public interface ISearchEntityService<out T>
    {
        T Search();
    }
}
