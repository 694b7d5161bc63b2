using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Finds a player's hands through the hand ids his statistics keep (cash and tournament report
    /// records, newest first) and reads them from the handhistory table.
    /// </summary>
    public class LastHandsProvider : ILastHandsProvider
    {
        public IEnumerable<Hand> GetLastHands(NicknameRoom player, int count)
        {
            return GetHands(player).Take(count).ToList();
        }

        public IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int count)
        {
            return GetHands(player).Where(x => x.GetPlayer(player.Nickname)?.IsCardsKnown == true).Take(count).ToList();
        }

        /// <summary>
        /// The program's cached statistics of the player; a partial item (only what was built since
        /// the last save) is joined with the stored ones.
        /// </summary>
        private static IEnumerable<Hand> GetHands(NicknameRoom player)
        {
            PlayersStatisticsData cached = Workflow.Get<PsdCache>()?.GetItem(player);
            var parts = new List<PlayersStatisticsData> { cached };
            if (cached == null || cached.IsPartial)
                parts.Add(PsdCache.LoadFromDatabase(player));

            var reports = new List<ReportHandData>();
            foreach (PlayersStatisticsData psd in parts.Where(x => x != null))
            {
                lock (psd.ReportData.LockObject)
                    reports.AddRange(psd.ReportData.CashDatas.Concat(psd.ReportData.TourneysDatas));
            }
            List<int> handIds = reports.OrderByDescending(x => x.Date).Select(x => x.HandId).Distinct().ToList();

            foreach (int handId in handIds)
            {
                Hand hand = HandsFromDatabaseProvider.GetHand(handId);
                if (hand != null)
                    yield return hand;
            }
        }
    }
}
