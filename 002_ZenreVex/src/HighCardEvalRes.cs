using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Whether hero has only a high card and, if so, which card and how many of his hole cards are
    /// above the board. A new result means no high-card hand.
    /// </summary>
    public class HighCardEvalRes
    {
        public bool IsHighCard;

        /// <summary>
        /// Hero's highest card among those in the best five.
        /// </summary>
        public Card HighCard;

        public bool TwoOvercards;
        public bool OneOvercards;
        public bool NoOvercards;
    }
}
