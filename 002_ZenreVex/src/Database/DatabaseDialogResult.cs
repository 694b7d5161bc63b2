/*
 * Carries the connection, database name and type a database dialog returns.
 */
using Common;

namespace ZenreVex.Database
{
    public class DatabaseDialogResult
    {
        public ServerConnection ServerConnection;
        public string DatabaseName;
        public DatabaseTypes DatabaseType;
    }
}
