using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads one stored hand history by its id and turns it back into a hand.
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

            return Hand.FromHandHistory(hh, null, null, (Rooms)roomId);
        }
    }
}
