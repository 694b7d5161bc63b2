using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Every player's base stats (the players table), read once in the background and kept in
    /// memory.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        private readonly Dictionary<NicknameRoom, BaseStats> players = new Dictionary<NicknameRoom, BaseStats>();
        private readonly object syncLock = new object();
        private Task loadingTask;

        /// <summary>
        /// Starts reading the players table, once; the returned task ends when it is read.
        /// </summary>
        public Task LoadAsync()
        {
            lock (syncLock)
                return loadingTask ?? (loadingTask = Task.Run(() => Load()));
        }

        /// <summary>
        /// Blocks until the players are read, starting the reading if nobody did.
        /// </summary>
        public void WaitLoadingPlayers()
        {
            LoadAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The player's stats, or null for a player not in the table (or not read yet).
        /// </summary>
        public BaseStats Get(string nickname, Rooms room)
        {
            lock (players)
                return players.GetValue(nickname.ToNicknameRoom(room));
        }

        /// <summary>
        /// Every player read.
        /// </summary>
        public List<NicknameRoom> GetPlayers()
        {
            lock (players)
                return new List<NicknameRoom>(players.Keys);
        }

        private void Load()
        {
            var loaded = "SELECT room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players"
                .ExecuteQuery((NpgsqlDataReader dr) => new Player
                {
                    Room = (Rooms)dr.GetInt32(0),
                    Nickname = dr.GetString(1),
                    BaseStats = new BaseStats
                    {
                        VpipCases = dr.GetInt32(2),
                        PfrCases = dr.GetInt32(3),
                        VpipOpps = dr.GetInt32(4),
                        LimpCases = dr.GetInt32(5),
                        LimpOpps = dr.GetInt32(6),
                        Hands = dr.GetInt32(7)
                    }
                });

            lock (players)
            {
                players.Clear();
                foreach (Player player in loaded)
                    players[player.NicknameRoom] = player.BaseStats;
            }
        }
    }
}
