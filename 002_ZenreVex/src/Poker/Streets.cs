/*
 * Names the betting streets with integer values.
 */
namespace ZenreVex.Poker {
    public enum Streets:int {
        /// <summary>
        /// Preflop is 0, then values jump: Flop 3, Turn 4, River 5.
        /// </summary>
        Preflop, Flop=3, Turn, River
    }
}
