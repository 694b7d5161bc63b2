using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Helpers for lists of cards and of card ranks (2 to 14, the ace high) used by the hand and
    /// draw evaluators.
    /// </summary>
    public static class CardListExtensions
    {
        /// <summary>
        /// The suits' letters in card order, e.g. "sh" for As Kh.
        /// </summary>
        public static string GetSuitStr(this List<Card> cards)
        {
            return string.Concat(cards.Select(c => c.Suit.ToAbbreviation()));
        }

        /// <summary>
        /// True when there are cards and all are of one suit.
        /// </summary>
        public static bool IsSuit(this List<Card> cards)
        {
            return cards.Count > 0 && cards.All(c => c.Suit == cards[0].Suit);
        }

        /// <summary>
        /// True for exactly two cards of one rank.
        /// </summary>
        public static bool IsPair(this List<Card> cards)
        {
            return cards.Count == 2 && cards[0].Rank == cards[1].Rank;
        }

        public static bool ContainsCardNumber(this List<Card> cards, int rank)
        {
            return cards.Any(c => c.Rank == rank);
        }

        /// <summary>
        /// The first card of each rank, in card order.
        /// </summary>
        public static List<Card> SelectDistictCards(this List<Card> cards)
        {
            return cards.GroupBy(c => c.Rank).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// The ranks from highest to lowest, repeats kept.
        /// </summary>
        public static List<int> GetCardValuesSorted(this List<Card> cards)
        {
            return cards.Select(c => c.Rank).OrderByDescending(r => r).ToList();
        }

        public static bool IsDistinct(this List<int> values)
        {
            return values.Distinct().Count() == values.Count;
        }

        public static void GetMinMax(this List<int> values, ref int min, ref int max)
        {
            min = values.Min();
            max = values.Max();
        }

        /// <summary>
        /// For distinct ranks: true when they run without a gap, e.g. 5, 7, 6, 8.
        /// </summary>
        public static bool IsInARowForDistinct(this List<int> values)
        {
            return values.Count > 0 && values.Max() - values.Min() == values.Count - 1;
        }

        /// <summary>
        /// Every choice of count values, each keeping the list's order: [1, 2, 3] by 2 gives
        /// [1, 2], [1, 3], [2, 3]. None when count exceeds the list.
        /// </summary>
        public static IEnumerable<List<int>> GetCombo(this List<int> values, int count)
        {
            if (count > values.Count || count <= 0)
                yield break;

            var indexes = Enumerable.Range(0, count).ToArray();
            while (true)
            {
                yield return indexes.Select(i => values[i]).ToList();

                int pos = count - 1;
                while (pos >= 0 && indexes[pos] == values.Count - count + pos)
                    pos--;
                if (pos < 0)
                    yield break;

                indexes[pos]++;
                for (int i = pos + 1; i < count; i++)
                    indexes[i] = indexes[i - 1] + 1;
            }
        }
    }
}
