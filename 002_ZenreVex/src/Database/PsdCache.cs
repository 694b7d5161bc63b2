using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Players' statistics (player_pdi) kept in memory while they are built or shown. An item is
    /// read in full on first use (all its stored parts merged); FlushAllItems writes every item
    /// back as its player's only part and empties the cache.
    /// </summary>
    public class PsdCache : KeyValueCache<NicknameRoom, PlayersStatisticsData>, IPlayerStatisticsDataProvider
    {
        public bool IsEmpty
        {
            get
            {
                lock (CachedItems)
                    return CachedItems.Count == 0;
            }
        }

        /// <summary>
        /// The player's statistics: every stored part merged, or empty ones for a new player.
        /// </summary>
        public override PlayersStatisticsData LoadItem(NicknameRoom player)
        {
            return LoadFromDatabase(player) ?? new PlayersStatisticsData { Player = player };
        }

        public PlayersStatisticsData GetPsd(NicknameRoom player)
        {
            return GetItem(player);
        }

        /// <summary>
        /// Whether statistics changed by the automatic import are still unwritten.
        /// </summary>
        public bool HasChangedAfterAutoImport()
        {
            lock (CachedItems)
                return CachedItems.Values.Any(x => x.IsChangedByAutoImport);
        }

        /// <summary>
        /// Writes each cached player's statistics in place of the parts stored for the player (in
        /// one transaction) and empties the cache.
        /// </summary>
        public virtual void FlushAllItems()
        {
            List<PlayersStatisticsData> items;
            lock (CachedItems)
            {
                items = CachedItems.Values.ToList();
                CachedItems.Clear();
            }
            if (items.Count == 0)
                return;

            using (NpgsqlConnection conn = ConnectionProvider.Open())
            using (NpgsqlTransaction transaction = conn.BeginTransaction())
            {
                foreach (PlayersStatisticsData psd in items)
                {
                    lock (psd)
                    {
                        conn.ExecuteNonQuery("DELETE FROM player_pdi WHERE room_id = @room AND nickname = @nickname",
                            new NpgsqlParameter("room", (int)psd.Player.Room), new NpgsqlParameter("nickname", psd.Player.Nickname));
                        conn.ExecuteNonQuery("INSERT INTO player_pdi (room_id, nickname, pdi, winnings_summary) VALUES (@room, @nickname, @pdi, @summary)",
                            new NpgsqlParameter("room", (int)psd.Player.Room), new NpgsqlParameter("nickname", psd.Player.Nickname),
                            new NpgsqlParameter("pdi", NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(psd) },
                            new NpgsqlParameter("summary", NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(psd.WinnningsSummary) });
                        psd.IsChangedByAutoImport = false;
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// The player's stored statistics, all parts merged, or null when none is stored.
        /// </summary>
        public static PlayersStatisticsData LoadFromDatabase(NicknameRoom player)
        {
            List<byte[]> parts = "SELECT pdi FROM player_pdi WHERE room_id = @room AND nickname = @nickname AND pdi IS NOT NULL ORDER BY pdi_id"
                .ExecuteQuery((NpgsqlDataReader dr) => (byte[])dr[0],
                    new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", player.Nickname));
            if (parts.Count == 0)
                return null;

            var result = new PlayersStatisticsData { Player = player };
            foreach (byte[] part in parts)
                result.Add(ProtoHelper.Deserialize<PlayersStatisticsData>(part));
            return result;
        }
    }
}
