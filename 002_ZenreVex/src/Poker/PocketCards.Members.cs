using System.Linq;

namespace ZenreVex.Poker
{
    public partial class PocketCards
    {
        public PocketCards(Card[] cards) : this(cards?.ToList())
        {
        }
    }
}
