using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street of a hand: the cards dealt on it, its actions and what Hand.Process works out
    /// (starting pot, players, last action).
    /// </summary>
    public class StreetData
    {
        public Streets Street { get; set; }

        /// <summary>
        /// The cards dealt on this street only: three on the flop, one on turn and river.
        /// </summary>
        public List<Card> BoardCards { get; set; }

        /// <summary>
        /// The single card of turn or river; null on preflop and flop.
        /// </summary>
        public Card BoardStreetCard { get; set; }

        public List<ActionInHand> Actions { get; set; } = new List<ActionInHand>();

        public double InitialPot { get; set; }

        public double InitialPotInBB { get; set; }

        public int PlayersCount { get; set; }

        public ActionTypes LastActionType { get; set; }

        public bool ContainsAllinAction { get; set; }

        public bool ActionCapped { get; set; }

        /// <summary>
        /// The nicknames of those who acted on the street, in order of their first action.
        /// </summary>
        public IEnumerable<string> GetPlayersOnStreet()
        {
            return Actions.Select(x => x.Nickname).Distinct();
        }

        public static StreetData FromParsedData(StreetParsedData data)
        {
            return new StreetData
            {
                Street = data.Street,
                BoardCards = data.BoardCards,
                BoardStreetCard = data.Street == Streets.Turn || data.Street == Streets.River ? data.BoardCards?.FirstOrDefault() : null,
                Actions = data.Actions.Select(ActionInHand.FromParsedData).ToList()
            };
        }
    }
}
