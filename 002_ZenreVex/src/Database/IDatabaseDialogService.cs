using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Lets the user connect to a server and pick (or create) a database of the allowed types;
    /// null when cancelled.
    /// </summary>
    public interface IDatabaseDialogService
    {
        DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null);
    }
}
