namespace ZenreVex.Database
{
    /// <summary>
    /// Loads the value of one key for a KeyValueCache, e.g. from the database.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
