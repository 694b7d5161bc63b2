using System.Linq;

namespace ZenreVex.Poker
{
    public partial class PocketCards
    {
        public PocketCards(Card[] cards) : this(cards?.ToList())
        {
        }

        /// <summary>
        /// Two cards written one after the other, for example "AhKd".
        /// </summary>
        public PocketCards(string cards)
            : this(new[] { new Card(cards.Substring(0, 2)), new Card(cards.Substring(2, 2)) })
        {
        }
    }
}
