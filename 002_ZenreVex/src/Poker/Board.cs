using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The board cards of a hand in the order dealt (flop, turn, river) and what they look like on
    /// each street, for the hand evaluator and the board filters. Flop properties read the first
    /// three cards, turn properties the first four, river properties all five; turn and river
    /// properties are false, 0 or null while that street is not dealt.
    /// Ranks run 2 to 14 with the ace high. "Second" and "third" cards are the next lower distinct
    /// ranks, so a paired board has fewer of them (K-K-5: high K, second 5, no third). Suit counts
    /// are exact: IsFlop2f means two cards of one suit and not three. Runs of ranks for straights
    /// (IsTurnBoard4s, IsRiver5s, ...) let the ace play low as well.
    /// </summary>
    public class Board
    {
        private readonly List<Card> cards;

        public Board(List<Card> cards)
        {
            if (cards == null)
                throw new ArgumentNullException(nameof(cards));
            if (cards.Count > 5)
                throw new ArgumentException("A board has at most five cards");

            this.cards = cards.ToList();
        }

        #region Streets

        public bool IsEmptyOnStreet(Streets street)
        {
            int count = CardsCountOnStreet(street);
            return count == 0 || cards.Count < count;
        }

        /// <summary>
        /// The cards seen on the street (three on the flop, four on the turn, five on the river);
        /// none preflop.
        /// </summary>
        public List<Card> GetCardsOnStreet(Streets street)
        {
            return cards.Take(CardsCountOnStreet(street)).ToList();
        }

        private static int CardsCountOnStreet(Streets street)
        {
            switch (street)
            {
                case Streets.Flop:
                    return 3;
                case Streets.Turn:
                    return 4;
                case Streets.River:
                    return 5;
                default:
                    return 0;
            }
        }

        #endregion

        #region Flop

        private List<Card> Flop => cards.Count >= 3 ? cards.Take(3).ToList() : null;

        public Card FlopHighCard => DistinctByRankDesc(Flop).ElementAtOrDefault(0);

        public Card FlopSecondCard => DistinctByRankDesc(Flop).ElementAtOrDefault(1);

        public Card FlopThirdCard => DistinctByRankDesc(Flop).ElementAtOrDefault(2);

        /// <summary>
        /// Rank difference of the highest and the middle flop card, e.g. 5 on K-8-7; 0 if paired.
        /// </summary>
        public int GapFlop1 => Flop == null ? 0 : RanksDesc(Flop)[0] - RanksDesc(Flop)[1];

        /// <summary>
        /// Rank difference of the middle and the lowest flop card, e.g. 1 on K-8-7.
        /// </summary>
        public int GapFlop2 => Flop == null ? 0 : RanksDesc(Flop)[1] - RanksDesc(Flop)[2];

        public bool IsFlopXXX => Flop != null && HasShape(Flop, 3);

        /// <summary>
        /// True for exactly one pair on the flop; gives the pair's rank and the other card's rank.
        /// </summary>
        public bool IsFlopPaired(out int pairRank, out int otherRank)
        {
            pairRank = 0;
            otherRank = 0;
            if (Flop == null || !HasShape(Flop, 2, 1))
                return false;

            var groups = Flop.GroupBy(c => c.Rank).ToList();
            pairRank = groups.Single(g => g.Count() == 2).Key;
            otherRank = groups.Single(g => g.Count() == 1).Key;
            return true;
        }

        public bool IsFlop3f => Flop != null && MaxSuitCount(Flop) == 3;

        public bool IsFlop2f => Flop != null && MaxSuitCount(Flop) == 2;

        #endregion

        #region Turn

        /// <summary>
        /// The first four cards, or null before the turn.
        /// </summary>
        public List<Card> TurnBoardCards => cards.Count >= 4 ? cards.Take(4).ToList() : null;

        public Card TurnCard => cards.Count >= 4 ? cards[3] : null;

        public Card TurnHighCard => DistinctByRankDesc(TurnBoardCards).ElementAtOrDefault(0);

        public Card TurnSecondCard => DistinctByRankDesc(TurnBoardCards).ElementAtOrDefault(1);

        public bool IsTurnXXYZ => TurnBoardCards != null && HasShape(TurnBoardCards, 2, 1, 1);

        public bool IsTurnXXYY => TurnBoardCards != null && HasShape(TurnBoardCards, 2, 2);

        public bool IsTurnXXXY => TurnBoardCards != null && HasShape(TurnBoardCards, 3, 1);

        public bool IsTurnXXXX => TurnBoardCards != null && HasShape(TurnBoardCards, 4);

        /// <summary>
        /// The turn card is higher than every flop card.
        /// </summary>
        public bool IsTurnOverCard => TurnCard != null && Flop.All(c => c.Rank < TurnCard.Rank);

        public bool IsTurnBoard4f => TurnBoardCards != null && MaxSuitCount(TurnBoardCards) == 4;

        public bool IsTurnBoard3f => TurnBoardCards != null && MaxSuitCount(TurnBoardCards) == 3;

        public bool IsTurn2f => TurnBoardCards != null && MaxSuitCount(TurnBoardCards) == 2;

        public bool IsTurnBoardRainbow => TurnBoardCards != null && MaxSuitCount(TurnBoardCards) == 1;

        /// <summary>
        /// Four ranks in a row, e.g. 9-8-7-6 or A-2-3-4.
        /// </summary>
        public bool IsTurnBoard4s => TurnBoardCards != null && LongestRun(TurnBoardCards) >= 4;

        /// <summary>
        /// Four ranks in a row but for one missing rank inside, e.g. 9-8-6-5.
        /// </summary>
        public bool IsTurnBoardInARowWith1Gap => TurnBoardCards != null && HasFourWithOneGap(TurnBoardCards);

        /// <summary>
        /// The smallest rank difference above 0 between two turn board cards, e.g. 2 on K-J-J-5;
        /// 0 when all four share a rank. The ace counts high only here.
        /// </summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                if (TurnBoardCards == null)
                    return 0;

                var ranks = TurnBoardCards.Select(c => c.Rank).Distinct().OrderByDescending(r => r).ToList();
                if (ranks.Count < 2)
                    return 0;

                return Enumerable.Range(0, ranks.Count - 1).Min(i => ranks[i] - ranks[i + 1]);
            }
        }

        #endregion

        #region River

        private List<Card> RiverBoardCards => cards.Count == 5 ? cards : null;

        public Card RiverCard => RiverBoardCards?[4];

        public Card RiverHighCard => DistinctByRankDesc(RiverBoardCards).ElementAtOrDefault(0);

        public Card RiverSecondCard => DistinctByRankDesc(RiverBoardCards).ElementAtOrDefault(1);

        public bool IsRiverXXYYZ => RiverBoardCards != null && HasShape(RiverBoardCards, 2, 2, 1);

        public bool IsRiverXXXYZ => RiverBoardCards != null && HasShape(RiverBoardCards, 3, 1, 1);

        public bool IsRiverXXXYY => RiverBoardCards != null && HasShape(RiverBoardCards, 3, 2);

        public bool IsRiverXXXXY => RiverBoardCards != null && HasShape(RiverBoardCards, 4, 1);

        /// <summary>
        /// The river card is higher than every card before it.
        /// </summary>
        public bool IsRiverOvercard => RiverCard != null && TurnBoardCards.All(c => c.Rank < RiverCard.Rank);

        public bool IsRiverBoard5f => RiverBoardCards != null && MaxSuitCount(RiverBoardCards) == 5;

        public bool IsRiverBoard4f => RiverBoardCards != null && MaxSuitCount(RiverBoardCards) == 4;

        public bool IsRiverBoard3f => RiverBoardCards != null && MaxSuitCount(RiverBoardCards) == 3;

        /// <summary>
        /// A straight on the board.
        /// </summary>
        public bool IsRiver5s => RiverBoardCards != null && LongestRun(RiverBoardCards) >= 5;

        /// <summary>
        /// Four of the board's ranks are in a row.
        /// </summary>
        public bool IsRiverBoard4s => RiverBoardCards != null && LongestRun(RiverBoardCards) >= 4;

        /// <summary>
        /// Four of the board's ranks are in a row but for one missing rank inside, e.g. 9-8-6-5.
        /// </summary>
        public bool IsRiverBoardInARowWith1Gap => RiverBoardCards != null && HasFourWithOneGap(RiverBoardCards);

        #endregion

        #region Helpers

        private static List<Card> DistinctByRankDesc(List<Card> street)
        {
            if (street == null)
                return new List<Card>();

            return street.GroupBy(c => c.Rank).Select(g => g.First()).OrderByDescending(c => c.Rank).ToList();
        }

        private static List<int> RanksDesc(List<Card> street)
        {
            return street.Select(c => c.Rank).OrderByDescending(r => r).ToList();
        }

        /// <summary>
        /// True when the cards' rank counts, largest first, are exactly the given ones, e.g. 2, 1, 1
        /// for one pair on the turn.
        /// </summary>
        private static bool HasShape(List<Card> street, params int[] counts)
        {
            return street.GroupBy(c => c.Rank).Select(g => g.Count()).OrderByDescending(n => n).SequenceEqual(counts);
        }

        private static int MaxSuitCount(List<Card> street)
        {
            return street.GroupBy(c => c.Suit).Max(g => g.Count());
        }

        /// <summary>
        /// Distinct ranks with the ace also counted as 1.
        /// </summary>
        private static HashSet<int> StraightRanks(List<Card> street)
        {
            var ranks = new HashSet<int>(street.Select(c => c.Rank));
            if (ranks.Contains(14))
                ranks.Add(1);
            return ranks;
        }

        private static int LongestRun(List<Card> street)
        {
            var ranks = StraightRanks(street);
            int longest = 0;
            foreach (var rank in ranks)
            {
                if (ranks.Contains(rank - 1))
                    continue;

                int length = 1;
                while (ranks.Contains(rank + length))
                    length++;

                longest = Math.Max(longest, length);
            }

            return longest;
        }

        /// <summary>
        /// Four ranks spanning five, the missing one inside: low, then three of the next four
        /// ranks with low + 4 among them and one of low + 1 to low + 3 missing.
        /// </summary>
        private static bool HasFourWithOneGap(List<Card> street)
        {
            var ranks = StraightRanks(street);
            foreach (var low in ranks)
            {
                if (!ranks.Contains(low + 4))
                    continue;

                int inside = Enumerable.Range(low + 1, 3).Count(ranks.Contains);
                if (inside == 2)
                    return true;
            }

            return false;
        }

        #endregion
    }
}
