using System;
using System.Collections.Generic;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A stored hand is unbuilt until its statistics are saved (is_built), in whatever order the
    /// builds take the hands; the database keeps how many are built
    /// (DatabaseService.BuiltHandsCountKey). Unbuilt hands are built in hh_id order.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        private const string UnbuiltRowsSql = "SELECT hh_id, room_id, date_played, hh FROM handhistory WHERE NOT is_built";

        public IEnumerable<Hand> GetUnbuiltHands()
        {
            return ReadHands($"SELECT hh_id, room_id, hh FROM ({UnbuiltRowsSql}) unbuilt ORDER BY hh_id");
        }

        public IEnumerable<Hand> GetUnbuiltHands(DateTime minDatePlayed)
        {
            return ReadHands($"SELECT hh_id, room_id, hh FROM ({UnbuiltRowsSql}) unbuilt WHERE date_played >= @date ORDER BY hh_id", DateParameter(minDatePlayed));
        }

        public int GetUnbuiltHandsCount()
        {
            return Convert.ToInt32($"SELECT count(*) FROM ({UnbuiltRowsSql}) unbuilt".ExecuteScalar());
        }

        public int GetUnbuiltHandsCount(DateTime minDatePlayed)
        {
            return Convert.ToInt32($"SELECT count(*) FROM ({UnbuiltRowsSql}) unbuilt WHERE date_played >= @date".ExecuteScalar(DateParameter(minDatePlayed)));
        }

        public bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        public bool HasUnbuiltHands()
        {
            return $"SELECT 1 FROM ({UnbuiltRowsSql}) unbuilt LIMIT 1".ExecuteScalar() != null;
        }

        /// <summary>
        /// Marks the hands built and gives how many of them were not built before.
        /// </summary>
        public int SetHandsBuilt(List<int> handsIds)
        {
            return "UPDATE handhistory SET is_built = true WHERE hh_id = ANY(@ids) AND NOT is_built".ExecuteNonQuery(new NpgsqlParameter("ids", handsIds.ToArray()));
        }

        /// <summary>
        /// Removes every player's statistics and base stats and sets every hand unbuilt and the
        /// built count to 0, in one transaction, and drops the statistics cached in memory; then
        /// tells the program (StatisticsCleared).
        /// </summary>
        public static void ClearAllStatistics()
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (NpgsqlTransaction transaction = conn.BeginTransaction())
            {
                conn.ExecuteNonQuery("DELETE FROM player_pdi");
                conn.ExecuteNonQuery("DELETE FROM players");
                conn.ExecuteNonQuery("UPDATE handhistory SET is_built = false");
                conn.ExecuteNonQuery("INSERT INTO database_info (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = EXCLUDED.value",
                    new NpgsqlParameter("key", DatabaseService.BuiltHandsCountKey), new NpgsqlParameter("value", "0"));
                transaction.Commit();
            }

            ImportHelper.ClearCachedStatistics();
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
        }

        /// <summary>
        /// Read as they are built: the rows come one by one from an open reader.
        /// </summary>
        private static IEnumerable<Hand> ReadHands(string sql, params NpgsqlParameter[] parameters)
        {
            IRegHelper regHelper = Workflow.Get<IRegHelper>();
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        Hand hand = Hand.FromDatabaseHh(dr.GetInt32(0), (Rooms)dr.GetInt32(1), dr.GetString(2), regHelper);
                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }

        private static NpgsqlParameter DateParameter(DateTime date) =>
            new NpgsqlParameter("date", NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(date, DateTimeKind.Unspecified) };
    }
}
