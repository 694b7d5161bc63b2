using System.Linq;

namespace ZenreVex.Poker
{
    public partial class PocketCards
    {
        public PocketCards(Card[] cards) : this(cards?.ToList())
        {
        }

        /// <summary>
        /// From back-to-back two-character cards, e.g. "AhKd".
        /// </summary>
        public PocketCards(string cards) : this(cards.GetCards())
        {
        }
    }
}
