using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One action as written. Amount is in the room's terms: the total "raise to" for PokerStars
    /// and Winamax, the chips added for the others. Type is null for an all-in the text does not
    /// classify; Hand.Process decides it.
    /// </summary>
    public class ActionParsedData
    {
        public string Nickname { get; set; }

        public ActionTypes? Type { get; set; }

        public double Amount { get; set; }

        public bool? IsAllin { get; set; }

        public Streets Street { get; set; }

        public override string ToString() => $"{Nickname} {Type} {Amount}";
    }
}
