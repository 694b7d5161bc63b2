using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class StreetParsedData
    {
        public Streets Street { get; set; }

        /// <summary>
        /// The cards dealt on this street only: three on the flop, one on turn and river.
        /// </summary>
        public List<Card> BoardCards { get; set; }

        public List<ActionParsedData> Actions { get; set; } = new List<ActionParsedData>();
    }
}
