using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player of an all-in showdown: his cards in, his expected win and his chance in the main
    /// pot out (AllinEvHelper).
    /// </summary>
    public class AllinEvPlayerData
    {
        public string Nickname { get; set; }

        public PocketCards Cards { get; set; }

        /// <summary>
        /// What the player wins on average over all the boards still possible, all pots together.
        /// </summary>
        public double AllinEv { get; set; }

        /// <summary>
        /// Share of the main pot won on average, 0 to 1; a split counts by its part.
        /// </summary>
        public double WinChance { get; set; }
    }
}
