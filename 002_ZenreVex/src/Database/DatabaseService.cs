using System;
using System.Globalization;
using System.Linq;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Creates, checks and updates the program's own database, and keeps its stored values
    /// (database_info). Calls without a connection work on the main database (ConnectionProvider).
    /// </summary>
    public static class DatabaseService
    {
        public const string BuiltHandsCountKey = "built_hands_count";

        private const string DatabaseTypeKey = "database_type";
        private const string SchemaVersionKey = "schema_version";
        private const string IsBuiltKey = "is_built";
        private const string HandHistoryConsistentKey = "hand_history_consistent";
        private const string PlayersPdiConsistentKey = "players_pdi_consistent";

        /// <summary>
        /// Creates the database with its schema. The schema is written in one transaction that
        /// ends by marking the database built, so a database left half-way fails IsBuilt.
        /// </summary>
        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            PgDatabaseHelper.CreateDatabase(sc, databaseName);
            using (NpgsqlConnection conn = sc.Open(databaseName))
            using (NpgsqlTransaction transaction = conn.BeginTransaction())
            {
                WriteSchema(conn);
                SetValue(conn, IsBuiltKey, "true");
                transaction.Commit();
            }
        }

        /// <summary>
        /// Brings the main database to the current schema: adds what an older database lacks.
        /// </summary>
        public static void UpdateDatabase()
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (NpgsqlTransaction transaction = conn.BeginTransaction())
            {
                WriteSchema(conn);
                transaction.Commit();
            }
            UpdateDbHelper.Update();
        }

        private static void WriteSchema(NpgsqlConnection conn)
        {
            conn.ExecuteNonQuery(DatabaseSchema.Sql);
            conn.ExecuteNonQuery("INSERT INTO database_info (key, value) VALUES (@key, @value) ON CONFLICT (key) DO NOTHING",
                new NpgsqlParameter("key", DatabaseTypeKey), new NpgsqlParameter("value", DatabaseTypes.TELVAREL3.ToString()));
            SetValue(conn, SchemaVersionKey, DatabaseSchema.Version.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Whether the database is the program's own, of the current version, with its schema
        /// complete.
        /// </summary>
        public static bool IsBuilt(ServerConnection sc, string databaseName)
        {
            using (NpgsqlConnection conn = sc.Open(databaseName))
            {
                return IsCalsaLia3Database(conn)
                    && GetValue(conn, IsBuiltKey) == "true"
                    && DatabaseSchema.Tables.All(x => PgDatabaseHelper.TableExists(conn, x));
            }
        }

        public static bool IsCalsaLia3Database(ServerConnection sc, string databaseName)
        {
            using (NpgsqlConnection conn = sc.Open(databaseName))
                return IsCalsaLia3Database(conn);
        }

        /// <summary>
        /// Whether the connected database is marked as the program's own database of the current
        /// version.
        /// </summary>
        public static bool IsCalsaLia3Database(NpgsqlConnection conn)
        {
            return PgDatabaseHelper.TableExists(conn, "database_info")
                && GetValue(conn, DatabaseTypeKey) == DatabaseTypes.TELVAREL3.ToString();
        }

        /// <summary>
        /// Whether the main database holds no hands.
        /// </summary>
        public static bool IsDatabaseEmpty()
        {
            return "SELECT 1 FROM handhistory LIMIT 1".ExecuteScalar() == null;
        }

        /// <summary>
        /// False when the stored hand histories were imported under settings that no longer hold.
        /// </summary>
        public static bool IsHandHistoryConstistent
        {
            get => GetFlag(HandHistoryConsistentKey);
            set => SetFlag(HandHistoryConsistentKey, value);
        }

        /// <summary>
        /// False when the stored player statistics were built under settings that no longer hold.
        /// </summary>
        public static bool IsPlayersPdiConsistent
        {
            get => GetFlag(PlayersPdiConsistentKey);
            set => SetFlag(PlayersPdiConsistentKey, value);
        }

        public static long GetBuiltHandsCount()
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            {
                string value = GetValue(conn, BuiltHandsCountKey);
                return value == null ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Adds delta to the number stored under key (0 when there is none yet).
        /// </summary>
        public static void IncrementValue(string key, long delta)
        {
            ("INSERT INTO database_info (key, value) VALUES (@key, @delta::text) " +
             "ON CONFLICT (key) DO UPDATE SET value = (database_info.value::bigint + @delta)::text")
                .ExecuteNonQuery(new NpgsqlParameter("key", key), new NpgsqlParameter("delta", delta));
        }

        private static bool GetFlag(string key)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                return GetValue(conn, key) != "false";
        }

        private static void SetFlag(string key, bool value)
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
                SetValue(conn, key, value ? "true" : "false");
        }

        private static string GetValue(NpgsqlConnection conn, string key)
        {
            return (string)conn.ExecuteScalar("SELECT value FROM database_info WHERE key = @key", new NpgsqlParameter("key", key));
        }

        private static void SetValue(NpgsqlConnection conn, string key, string value)
        {
            conn.ExecuteNonQuery("INSERT INTO database_info (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = EXCLUDED.value",
                new NpgsqlParameter("key", key), new NpgsqlParameter("value", value));
        }
    }
}
