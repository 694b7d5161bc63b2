/*
 * Aggregates a player's tournament results into money totals, a completed count, hands played and
 * an average return on investment, and separately tallies finishing places for percentage display.
 * TournamentsWinData keeps Roi as the running mean of each tournament's (prize - buy-in) / buy-in,
 * so each update scales Roi back up by CompletedTournamentsCount before adding its own term.
 * Finished tournaments, bounties and rebuys adjust the mean in place, while the two Add overloads
 * merge either another aggregate or a single PlayerTournamentSummary converted into a target
 * currency. TournamentsPlacesData counts places 1 to 10 individually and folds every higher place
 * into one bucket.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class TournamentsWinData
    {
        [ProtoMember(1)]
        public double Prizes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [ProtoMember(3)]
        public double BuyIns { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [ProtoMember(4)]
        public int CompletedTournamentsCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [ProtoMember(5)]
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(6)]
        public double Roi { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Read from ConfigCurrencies on every access and not serialized.
        /// </summary>
        public Currencies Currency { [MethodImpl(MethodImplOptions.NoInlining)] get { return ConfigCurrencies.I.MainCurrency; } }
        /// <summary>
        /// A NaN Roi shows as 0; otherwise the ratio is scaled to percent, so 0.25 becomes 25.
        /// </summary>
        public double RoiInPercents { [MethodImpl(MethodImplOptions.NoInlining)] get { return double.IsNaN(Roi) ? 0 : Roi*100; } }
        public double NetWon { [MethodImpl(MethodImplOptions.NoInlining)] get { return Prizes - BuyIns; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFinishedTournament(double prize, double buyInSum)
        {
            if (buyInSum > 0)
            {
                Prizes += prize;
                BuyIns += buyInSum;
                // Example: Roi 0.5 over 2 tournaments, with prize 30 and buy-in 10, gives a ratio
                // of 2, so Roi becomes (1 + 2) / 3 = 1.0.
                Roi = (Roi * CompletedTournamentsCount + (prize - buyInSum) / buyInSum) / (CompletedTournamentsCount + 1);
            }
            // A zero buy-in still counts the tournament but leaves Roi unchanged, so later updates
            // weigh it at the mean it had then.
            CompletedTournamentsCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBounty(double bounty, double buyIn)
        {
            if (buyIn > 0)
            {
                Prizes += bounty;
                // Adds bounty / buyIn to the sum of ratios without counting a new tournament; Roi
                // 1 over 2 tournaments plus bounty 5 on buy-in 10 gives (2 + 0.5) / 2 = 1.25.
                Roi = (Roi * CompletedTournamentsCount + bounty / buyIn) / (CompletedTournamentsCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDidRebuy(double buyIn)
        {
            if (buyIn > 0)
            {
                BuyIns += buyIn;
                // A rebuy takes 1 off the sum of ratios; Roi 0.5 over 2 tournaments becomes (1 -
                // 1) / 2 = 0.
                Roi = (Roi*CompletedTournamentsCount - 1) / (CompletedTournamentsCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TournamentsWinData data)
        {
            if (data.BuyIns > 0)
            {
                Prizes += data.Prizes;
                BuyIns += data.BuyIns;
                // Each side is weighted by its count: 0.2 over 3 tournaments and 1.0 over 1 give
                // (0.6 + 1.0) / 4 = 0.4.
                Roi = (Roi * CompletedTournamentsCount + data.Roi * data.CompletedTournamentsCount) / (CompletedTournamentsCount + data.CompletedTournamentsCount);
            }
            // Counts and hands merge even when the other aggregate had no buy-ins.
            CompletedTournamentsCount += data.CompletedTournamentsCount;
            HandsCount += data.HandsCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            if (summary == null)
                throw new ArgumentNullException("summary");
            if (tournamentInfo == null)
                throw new ArgumentNullException("tournamentInfo");

            // Both amounts are converted from the tournament's currency to the requested one
            // before any total changes.
            double prizesInCurrency = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
            // A null invested total becomes 0, which still counts the tournament and its hands but
            // leaves the money totals and Roi unchanged.
            double buyInInCurrency = (summary.TotalMoneyInvested(tournamentInfo) ?? 0).ConvertCurrencies(tournamentInfo.Currency, currency);

            if (buyInInCurrency > 0)
            {
                Prizes += prizesInCurrency;
                BuyIns += buyInInCurrency;

                Roi = (Roi * CompletedTournamentsCount + (prizesInCurrency - buyInInCurrency) / buyInInCurrency) / (CompletedTournamentsCount + 1);
            }

            CompletedTournamentsCount += 1;
            HandsCount += summary.HandsCount;

            // Returning this lets calls be chained, for example as the step of an Aggregate over
            // many summaries.
            return this;
        }

    }

    public class TournamentsPlacesData
    {
        /// <summary>
        /// Must be allocated by the caller with at least 12 slots: indexes 0 to 10 by place, and
        /// index 11 for every place above 10.
        /// </summary>
        public Int32[] PlaceCounts;
        public Int32 TotalPlaces;

        #region PlaceData
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsPlacesData AddPlace(int place)
        {
            if (place < 0)
                throw new ArgumentException(String.Format("place can't be {0}", place));

            // Place 0 passes the check and is counted in TotalPlaces, though no percentage
            // property reads slot 0.
            PlaceCounts[place < 11 ? place : 11]++;                                                                  //  [>10] - for placeholder
            TotalPlaces++;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPlaceCount(int place)
        {
            // A negative place indexes below 0 and throws IndexOutOfRangeException.
            return PlaceCounts[place < 11 ? place : 11];
        }
        
        /// <summary>
        /// Gives the share of first places in percent, passed through Rounded(1); 3 wins out of 8
        /// gives 37.5, and an empty tally gives 0.
        /// </summary>
        public double Places1st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(1)/(double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places2st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(2) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places3st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(3) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places4st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(4) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places5st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(5) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places6st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(6) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places7st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(7) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places8st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(8) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places9st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(9) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        public double Places10st { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(10) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        /// <summary>
        /// Covers every place above 10 through the shared slot 11.
        /// </summary>
        public double Places11Higher { [MethodImpl(MethodImplOptions.NoInlining)] get { return (TotalPlaces != 0 ? (GetPlaceCount(11) / (double)TotalPlaces) * 100 : 0).Rounded(1); } }
        #endregion
    }
}
