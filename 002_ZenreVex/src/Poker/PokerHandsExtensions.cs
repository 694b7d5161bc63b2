namespace ZenreVex.Poker
{
    /// <summary>
    /// Compares hand categories by strength; PokerHands is declared from weakest to strongest.
    /// </summary>
    public static class PokerHandsExtensions
    {
        public static bool LessThen(this PokerHands hand, PokerHands other)
        {
            return hand < other;
        }

        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands other)
        {
            return hand >= other;
        }
    }
}
