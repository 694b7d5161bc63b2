using System.Collections.Generic;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Server-level PostgreSQL operations: databases on a server, tables and version of the main
    /// database (ConnectionProvider).
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string databaseName, ServerConnection sc)
        {
            using (NpgsqlConnection conn = sc.Open())
            {
                return conn.ExecuteScalar("SELECT 1 FROM pg_database WHERE datname = @name",
                    new NpgsqlParameter("name", databaseName)) != null;
            }
        }

        /// <summary>
        /// Names of the databases on the server that accept connections, templates left out.
        /// </summary>
        public static IEnumerable<string> GetAllDatabases(ServerConnection sc)
        {
            using (NpgsqlConnection conn = sc.Open())
            {
                return conn.ExecuteQuery("SELECT datname FROM pg_database WHERE NOT datistemplate AND datallowconn ORDER BY datname",
                    dr => dr.GetString(0));
            }
        }

        /// <summary>
        /// Creates an empty database owned by the connecting role.
        /// </summary>
        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            using (NpgsqlConnection conn = sc.Open())
            {
                conn.ExecuteNonQuery("CREATE DATABASE " + QuoteIdentifier(databaseName) + " ENCODING 'UTF8' TEMPLATE template0");
            }
        }

        /// <summary>
        /// Drops the database if it exists. Pooled connections to it are closed and this role's other
        /// sessions on it are ended first, as PostgreSQL refuses to drop a database in use (it ends
        /// autovacuum workers itself, which a role without superuser rights may not end).
        /// </summary>
        public static void DropDatabase(ServerConnection sc, string databaseName)
        {
            NpgsqlConnection.ClearAllPools();
            using (NpgsqlConnection conn = sc.Open())
            {
                conn.ExecuteNonQuery("SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = @name AND usename = current_user AND pid <> pg_backend_pid()",
                    new NpgsqlParameter("name", databaseName));
                conn.ExecuteNonQuery("DROP DATABASE IF EXISTS " + QuoteIdentifier(databaseName));
            }
        }

        /// <summary>
        /// Whether the main database has the table in its current schema.
        /// </summary>
        public static bool TableExists(string tableName)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return TableExists(conn, tableName);
        }

        public static bool TableExists(NpgsqlConnection conn, string tableName)
        {
            return conn.ExecuteScalar("SELECT 1 FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = @name",
                new NpgsqlParameter("name", tableName)) != null;
        }

        /// <summary>
        /// The version of the main database's server, e.g. "15.4".
        /// </summary>
        public static string GetVersion()
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return (string)conn.ExecuteScalar("SHOW server_version");
        }

        /// <summary>
        /// Escapes a value for a quoted SQL string literal: a single quote is doubled.
        /// </summary>
        public static string ReplacePgChars(this string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// A quoted SQL identifier, e.g. a database name; its double quotes are doubled.
        /// </summary>
        public static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
