using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of the hands tabs, holding the hand with its net and expected net result.
    /// </summary>
    public class HandInTabsData
    {
        public Hand Hand { get; set; }
        public double NetWon { get; set; }
        public double EvNetWon { get; set; }
        public string Heroname { get; set; }

        /// <summary>
        /// The results are the hero's in this hand (0 when the hero did not play it).
        /// </summary>
        public HandInTabsData(Hand hand, string heroname)
        {
            Hand = hand;
            Heroname = heroname;
            PlayerInHand hero = heroname == null ? null : hand?.GetPlayer(heroname);
            NetWon = hero?.AmountWonInHand ?? 0;
            EvNetWon = hero?.AllInEvInHand ?? 0;
        }
    }
}
