using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Every player's base stats (the players table), read once in the background and kept in
    /// memory; the statistics build adds its hands to them and Save writes them.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        private readonly Dictionary<NicknameRoom, BaseStats> players = new Dictionary<NicknameRoom, BaseStats>();
        private readonly HashSet<NicknameRoom> changedPlayers = new HashSet<NicknameRoom>();
        private readonly HashSet<NicknameRoom> newPlayers = new HashSet<NicknameRoom>();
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

        /// <summary>
        /// Adds a built hand to the player's base stats (a player not in the table gets his first).
        /// </summary>
        public void Add(Hand hand, PlayerInHand player)
        {
            WaitLoadingPlayers();
            NicknameRoom key = player.Nickname.ToNicknameRoom(hand.Room);
            lock (players)
            {
                if (!players.TryGetValue(key, out BaseStats stats))
                {
                    players[key] = stats = new BaseStats();
                    newPlayers.Add(key);
                }
                stats.Add(hand, player);
                changedPlayers.Add(key);
            }
        }

        /// <summary>
        /// Writes the base stats changed since they were read or written: new players through
        /// InsertPlayersCash, stored ones through UpdatePlayersCash. RegHelper judges them afresh.
        /// </summary>
        public void Save()
        {
            var insert = new InsertPlayersCash();
            var update = new UpdatePlayersCash();
            List<(Player Player, bool IsNew)> changed;
            lock (players)
            {
                changed = changedPlayers.Select(x => (new Player { Room = x.Room, Nickname = x.Nickname, BaseStats = players[x] }, newPlayers.Contains(x))).ToList();
                changedPlayers.Clear();
                newPlayers.Clear();
            }

            // A statement takes up to 65535 parameters, eight a new player: they go in parts.
            foreach (var part in changed.Chunk(5000))
            {
                foreach (var (player, isNew) in part)
                    (isNew ? insert : update).Add(player);
                insert.Execute();
                update.Execute();
            }
            var regHelper = Workflow.Get<IRegHelper>() as RegHelper;
            changed.ForEach(x => regHelper?.RemoveFromCache(x.Player.NicknameRoom));
        }

        /// <summary>
        /// Forgets every player's base stats (after they were cleared in the database).
        /// </summary>
        public void Clear()
        {
            lock (players)
            {
                players.Clear();
                changedPlayers.Clear();
                newPlayers.Clear();
            }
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
