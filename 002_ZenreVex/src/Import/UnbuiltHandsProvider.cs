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
    /// Hands are built in hh_id order and the database keeps how many are built
    /// (DatabaseService.BuiltHandsCountKey), so the unbuilt hands are the handhistory rows after
    /// that many in hh_id order.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        private const string UnbuiltRowsSql = "SELECT hh_id, room_id, date_played, hh FROM handhistory ORDER BY hh_id OFFSET @built";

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
            return Convert.ToInt32($"SELECT count(*) FROM ({UnbuiltRowsSql}) unbuilt".ExecuteScalar(BuiltParameter()));
        }

        public int GetUnbuiltHandsCount(DateTime minDatePlayed)
        {
            return Convert.ToInt32($"SELECT count(*) FROM ({UnbuiltRowsSql}) unbuilt WHERE date_played >= @date".ExecuteScalar(BuiltParameter(), DateParameter(minDatePlayed)));
        }

        public bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        public bool HasUnbuiltHands()
        {
            return $"SELECT 1 FROM ({UnbuiltRowsSql}) unbuilt LIMIT 1".ExecuteScalar(BuiltParameter()) != null;
        }

        /// <summary>
        /// Removes every player's statistics and sets the built count to 0, in one transaction, and
        /// drops the statistics cached in memory, so every stored hand is unbuilt again; then
        /// tells the program (StatisticsCleared).
        /// </summary>
        public static void ClearAllStatistics()
        {
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (NpgsqlTransaction transaction = conn.BeginTransaction())
            {
                conn.ExecuteNonQuery("DELETE FROM player_pdi");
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
                cmd.Parameters.Add(BuiltParameter());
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

        private static NpgsqlParameter BuiltParameter() => new NpgsqlParameter("built", DatabaseService.GetBuiltHandsCount());

        private static NpgsqlParameter DateParameter(DateTime date) =>
            new NpgsqlParameter("date", NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(date, DateTimeKind.Unspecified) };
    }
}
