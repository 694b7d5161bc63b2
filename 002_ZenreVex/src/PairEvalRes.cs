using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Hero's own pair, if any: its type relative to the board and the kicker's place (1 for the
    /// best kicker still possible). A new result means no pair.
    /// </summary>
    public class PairEvalRes
    {
        public bool IsPair;
        public PairTypes PairType;
        public int KickerIndex;
    }
}
