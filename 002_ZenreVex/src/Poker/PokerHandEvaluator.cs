using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Evaluates hold'em cards. The hand type comes from the HoldemHand library; the order of the
    /// cards by significance, and so the deciding ranks, is worked out here.
    /// </summary>
    public static class PokerHandEvaluator
    {
        private const string RankChars = "23456789TJQKA";

        /// <summary>
        /// Evaluates the cards as one hand; with more than five cards the best five are taken. A
        /// flop or turn gives a hand of three or four cards (no straight or flush).
        /// </summary>
        public static PokerHand Evaluate(List<Card> cards)
        {
            if (cards == null || cards.Count == 0)
                throw new ArgumentException("No cards to evaluate");

            if (cards.Count > 5)
                return GetBest5(cards);

            var type = HoldemHand.Hand.EvaluateType(string.Join(" ", cards.Select(ToHoldemHandCard))).ToPokerHands();
            return new PokerHand(type, OrderBySignificance(type, cards));
        }

        /// <summary>
        /// The strongest five of the cards (all of them when there are five or fewer). Among equal
        /// fives the one coming first in the list wins, so board cards listed first are preferred
        /// to hole cards of the same rank.
        /// </summary>
        public static PokerHand GetBest5(List<Card> cards)
        {
            if (cards == null || cards.Count == 0)
                throw new ArgumentException("No cards to evaluate");

            if (cards.Count <= 5)
                return Evaluate(cards);

            PokerHand best = null;
            foreach (var indexes in Enumerable.Range(0, cards.Count).ToList().GetCombo(5))
            {
                var hand = Evaluate(indexes.Select(i => cards[i]).ToList());
                if (best == null || Compare(hand, best) > 0)
                    best = hand;
            }

            return best;
        }

        /// <summary>
        /// Orders hands by type, then by the deciding ranks in turn; 0 means equal strength.
        /// </summary>
        private static int Compare(PokerHand a, PokerHand b)
        {
            int res = a.Type.CompareTo(b.Type);
            if (res == 0) res = a.TopCardNmb.CompareTo(b.TopCardNmb);
            if (res == 0) res = a.SecondCardNmb.CompareTo(b.SecondCardNmb);
            if (res == 0) res = a.ThirdCardNmb.CompareTo(b.ThirdCardNmb);
            if (res == 0) res = a.FourthCardNmb.CompareTo(b.FourthCardNmb);
            if (res == 0) res = a.FifthCardNmb.CompareTo(b.FifthCardNmb);
            return res;
        }

        private static string ToHoldemHandCard(Card card)
        {
            return RankChars[card.Rank - 2] + card.Suit.ToAbbreviation();
        }

        /// <summary>
        /// The cards most important first: a straight from its highest card (the ace last in
        /// A-2-3-4-5), other hands by group size, then by rank, e.g. K K 7 7 A.
        /// </summary>
        private static List<Card> OrderBySignificance(PokerHands type, List<Card> cards)
        {
            var byRank = cards.OrderByDescending(c => c.Rank).ToList();
            if (type == PokerHands.Straight || type == PokerHands.StraightFlush)
            {
                if (byRank[0].Rank == 14 && byRank[1].Rank == 5)
                {
                    byRank.Add(byRank[0]);
                    byRank.RemoveAt(0);
                }
                return byRank;
            }

            return byRank.GroupBy(c => c.Rank)
                .OrderByDescending(g => g.Count())
                .ThenByDescending(g => g.Key)
                .SelectMany(g => g)
                .ToList();
        }
    }
}
