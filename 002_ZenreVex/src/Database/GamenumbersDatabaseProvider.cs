using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads game numbers of stored hands for the duplicate check; the running read can be
    /// cancelled from another thread.
    /// </summary>
    public class GamenumbersDatabaseProvider
    {
        private readonly object commandLock = new object();
        private NpgsqlCommand command;

        /// <summary>
        /// The room's stored game numbers from gamenumber up to (not including) upperBound, and the
        /// largest stored one below gamenumber, so that together they cover every stored number
        /// from the smallest returned up to upperBound.
        /// </summary>
        public List<long> GetGamenmbBetweenAndPrev(Rooms room, long gamenumber, long upperBound)
        {
            const string sql =
                "SELECT gamenumber FROM handhistory WHERE room_id = @room AND gamenumber >= @from AND gamenumber < @to " +
                "UNION ALL " +
                "(SELECT gamenumber FROM handhistory WHERE room_id = @room AND gamenumber < @from ORDER BY gamenumber DESC LIMIT 1)";

            var result = new List<long>();
            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("room", (int)room);
                cmd.Parameters.AddWithValue("from", gamenumber);
                cmd.Parameters.AddWithValue("to", upperBound);

                lock (commandLock)
                    command = cmd;
                try
                {
                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                            result.Add(dr.GetInt64(0));
                    }
                }
                finally
                {
                    lock (commandLock)
                        command = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Cancels the read in progress, if any; that read then throws.
        /// </summary>
        public void CancelCommand()
        {
            lock (commandLock)
                command?.Cancel();
        }
    }
}
