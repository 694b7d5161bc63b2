/*
 * Names the four card suits with explicit values 0 to 3.
 */
namespace ZenreVex.Poker {
    public enum Suits : int {
        /// <summary>
        /// Declared from highest value down: Hearts 3 through Diamonds 0.
        /// </summary>
        Hearts=3,
        Spades=2,
        Clubs=1,
        Diamonds=0
    }
}
