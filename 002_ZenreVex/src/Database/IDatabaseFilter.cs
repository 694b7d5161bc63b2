using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Decides which databases of a server the database dialog lists.
    /// </summary>
    public interface IDatabaseFilter
    {
        bool HitsFilter(ServerConnection sc, string databaseName);
    }
}
