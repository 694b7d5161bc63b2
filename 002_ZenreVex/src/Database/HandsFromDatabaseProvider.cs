using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads stored hand histories by their ids and turns them back into hands.
    /// </summary>
    public static class HandsFromDatabaseProvider
    {
        /// <summary>
        /// Null when no hand has this id or its history no longer parses.
        /// </summary>
        public static Hand GetHand(int handId)
        {
            const string sql = "SELECT room_id, hh FROM handhistory WHERE hh_id = @id";

            int roomId;
            string hh;
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("id", handId);
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read())
                        return null;
                    roomId = dr.GetInt32(0);
                    hh = dr.GetString(1);
                }
            }

            return Hand.FromDatabaseHh(handId, (Rooms)roomId, hh);
        }

        /// <summary>
        /// The stored hands of these ids, read in one query; ids without a readable hand are left
        /// out. The hands keep the order of the ids unless newestFirst sorts them by date.
        /// </summary>
        public static List<Hand> ToHandsFromDatabase(this IEnumerable<int> handsIds, bool distinct, bool newestFirst)
        {
            int[] ids = (distinct ? handsIds.Distinct() : handsIds).ToArray();
            var hands = new Dictionary<int, Hand>();

            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (var cmd = new NpgsqlCommand("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id = ANY(@ids)", conn))
            {
                cmd.Parameters.AddWithValue("ids", ids);
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        int id = dr.GetInt32(0);
                        hands[id] = Hand.FromDatabaseHh(id, (Rooms)dr.GetInt32(1), dr.GetString(2));
                    }
                }
            }

            List<Hand> result = ids.Select(x => hands.GetValueOrDefault(x)).Where(x => x != null).ToList();
            return newestFirst ? result.OrderByDescending(x => x.DatePlayed).ToList() : result;
        }
    }
}
