using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// A side tracker known by the tables its database has and the query that reads its hand
    /// histories (one text column, played on or after @min_date).
    /// </summary>
    public class SideTrackerService : ISideTrackerService
    {
        private readonly string[] requiredTables;
        private readonly string[] absentTables;
        private readonly string handsQuery;
        private readonly ServerConnection serverConnection;
        private readonly string databaseName;

        public SideTrackerService(DatabaseTypes databaseType, string[] requiredTables, string[] absentTables, string handsQuery,
            ServerConnection serverConnection, string databaseName)
        {
            DatabaseType = databaseType;
            this.requiredTables = requiredTables;
            this.absentTables = absentTables;
            this.handsQuery = handsQuery;
            this.serverConnection = serverConnection;
            this.databaseName = databaseName;
        }

        public DatabaseTypes DatabaseType { get; }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            return requiredTables.All(x => PgDatabaseHelper.TableExists(conn, x))
                && !absentTables.Any(x => PgDatabaseHelper.TableExists(conn, x));
        }

        /// <summary>
        /// Reads the hands lazily over one connection, which stays open until the reading ends.
        /// </summary>
        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            using (NpgsqlConnection conn = serverConnection.Open(databaseName))
            using (var cmd = new NpgsqlCommand(handsQuery, conn))
            {
                cmd.Parameters.AddWithValue("min_date", minDatePlayed);
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        if (!dr.IsDBNull(0))
                            yield return dr.GetString(0);
                    }
                }
            }
        }
    }
}
