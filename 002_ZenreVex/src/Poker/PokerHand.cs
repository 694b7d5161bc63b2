using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A five-card poker hand: its category and its cards in order of significance (the cards of
    /// the biggest group first, then kickers), so TopCardNmb of quads is the quads' rank and
    /// SecondCardNmb the kicker; a straight starts with its highest card (5 for the wheel).
    /// </summary>
    public class PokerHand
    {
        public PokerHand(PokerHands type, List<Card> cards)
        {
            Type = type;
            Cards = cards;
        }

        public PokerHands Type { get; }

        public List<Card> Cards { get; }

        public int TopCardNmb => RankAt(0);

        public int SecondCardNmb => RankAt(1);

        public int ThirdCardNmb => RankAt(2);

        public int FourthCardNmb => RankAt(3);

        public int FifthCardNmb => RankAt(4);

        /// <summary>
        /// Rank of the given distinct rank position: for a full house KKK55 the top card is 13 and
        /// the second 5. A straight's wheel ace counts as 1 when it is last. 0 when there is none.
        /// </summary>
        private int RankAt(int index)
        {
            var ranks = Cards.Select(c => c.Rank).Distinct().ToList();
            if (index >= ranks.Count)
                return 0;
            bool isWheel = (Type == PokerHands.Straight || Type == PokerHands.StraightFlush) && ranks[0] == 5;
            return isWheel && ranks[index] == 14 ? 1 : ranks[index];
        }

        public override string ToString()
        {
            return Type + " " + string.Concat(Cards.Select(c => c.Abbreviation));
        }
    }
}
