using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Decides the statistic ranges a filter's action asks of the acting player, from the players'
    /// statistics of the hand's game type.
    /// </summary>
    public class ActionHitsRanges : IActionHitsStatRanges
    {
        private readonly PsdCache psdCache;

        /// <summary>
        /// The program's cached statistics.
        /// </summary>
        public ActionHitsRanges()
            : this(Workflow.Get<PsdCache>())
        {
        }

        public ActionHitsRanges(PsdCache psdCache)
        {
            this.psdCache = psdCache;
        }

        /// <summary>
        /// Every range holds: the player had at least its minimum of opportunities of the range's
        /// filter and his percentage lies in it.
        /// </summary>
        public bool Hits(IEnumerable<FilterStatRange> ranges, string nickname, Hand hand)
        {
            GameTypeStatData data = null;
            bool loaded = false;
            foreach (FilterStatRange range in ranges)
            {
                if (!loaded)
                {
                    data = psdCache?.GetItem(nickname.ToNicknameRoom(hand.Room)).GetGameTypeDataFull(hand.GameTypeOption.Id);
                    loaded = true;
                }

                StatData stat = data?.GetStatData(range.FilterId);
                if (stat == null || stat.Opportunities == 0 || stat.Opportunities < range.MinOpportuniesCount)
                    return false;
                if (!range.Range.Contains(stat.Cases * 100.0 / stat.Opportunities, 0.001))
                    return false;
            }

            return true;
        }
    }
}
