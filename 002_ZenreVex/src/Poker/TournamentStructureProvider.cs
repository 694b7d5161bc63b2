namespace ZenreVex.Poker
{
    /// <summary>
    /// Payout shares of single-table tournaments, used to estimate a prize the room did not write:
    /// the share times table size times buy-in.
    /// </summary>
    public static class TournamentStructureProvider
    {
        /// <summary>
        /// Share of the prize pool for the place. Double-or-nothing pays 2/size to each of the top
        /// half; heads-up and 3-max pay the winner only; up to 6 seats pay 65/35; bigger tables pay
        /// 50/30/20. Places outside the money get 0.
        /// </summary>
        public static double GetPrizePercentage(Rooms room, HandTournamentInfo tournamentInfo, int place)
        {
            if (place < 1)
                return 0;

            int tableSize = tournamentInfo?.TableSize > 0 ? tournamentInfo.TableSize : 10;

            if (tournamentInfo != null && tournamentInfo.IsDoubleOrNothing)
                return place <= tableSize / 2 ? 2.0 / tableSize : 0;

            double[] shares = tableSize <= 3 ? new[] { 1.0 }
                : tableSize <= 6 ? new[] { 0.65, 0.35 }
                : new[] { 0.5, 0.3, 0.2 };

            return place <= shares.Length ? shares[place - 1] : 0;
        }
    }
}
