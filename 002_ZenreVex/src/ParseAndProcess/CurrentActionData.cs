using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess {
    // All actions except Blinds and Ante
    public class CurrentActionData {
        public PlayerInHand Player;

        /// <summary>
        /// Total this action commits, including any call part of a raise.
        /// </summary>
        public double BetAmount; //all amount including calls and raises. All amount by which player would bet
        public double UncalledBet;
        public double Stacksize;
        public double InitialStacksizeOnStreet;
    }
}
