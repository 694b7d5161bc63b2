using System.Collections.Generic;
using System.Threading.Tasks;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class AliasHelper
    {
        /// <summary>
        /// The stored statistics of the players, read off the calling thread: one player's own, or
        /// those of several players (an alias) merged into one. Null when none of them has any.
        /// </summary>
        public static Task<PlayersStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
        {
            return Task.Run(() => GetPlayersPsd(players));
        }

        private static PlayersStatisticsData GetPlayersPsd(List<NicknameRoom> players)
        {
            if (players.Count == 1)
                return PsdCache.LoadFromDatabase(players[0]);

            PlayersStatisticsData result = null;
            foreach (NicknameRoom player in players)
            {
                PlayersStatisticsData psd = PsdCache.LoadFromDatabase(player);
                if (psd != null)
                    result = (result ?? new PlayersStatisticsData()).Add(psd);
            }
            return result;
        }
    }
}
