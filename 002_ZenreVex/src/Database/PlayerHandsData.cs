/*
 * Pairs a player with cash and tournament winnings summaries, and merges summaries so counts
 * accumulate across several sources.
 */
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class PlayerHandsData
    {
        public NicknameRoom Player { get; set; }
        /// <summary>
        /// Sum of cash and tournament hands; requires WinningsSummary to be set.
        /// </summary>
        public int HandsCount => WinningsSummary.CashWinData.HandsCount + WinningsSummary.TournamentsWinData.HandsCount;

        public PlayerWinningsSummary WinningsSummary { get; set; }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public PlayerHandsData Add(PlayerHandsData data)
        {
            // With no summary yet this adopts the incoming one; otherwise cash and tournament data
            // are added into it. Returns this for chaining.
            if (WinningsSummary == null)
            {
                WinningsSummary = data.WinningsSummary;
            }
            else
            {
                WinningsSummary.CashWinData.Add(data.WinningsSummary.CashWinData);
                WinningsSummary.TournamentsWinData.Add(data.WinningsSummary.TournamentsWinData);
            }

            return this;
        }
    }
}
