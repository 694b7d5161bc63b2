using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// A player's hand strength in one hand: the hand values on each street (NoValues when the
    /// cards are unknown or the street was not dealt) and the board masks of each street.
    /// </summary>
    public class HandHsMask
    {
        public HandValues FlopHandValueMask;
        public HandValues TurnHandValueMask;
        public HandValues RiverHandValueMask;

        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;
    }
}
