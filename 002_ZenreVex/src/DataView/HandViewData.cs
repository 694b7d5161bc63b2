using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand to show in a hand list, with the player highlighted in it and the filter group it
    /// was placed in (none for hands not grouped by a filter).
    /// </summary>
    public class HandViewData
    {
        public Hand Hand;
        public string HighlightedPlayer;
        public FilterGroup Group;

        public HandViewData(Hand hand, string highlightedPlayer, FilterGroup group = null)
        {
            Hand = hand;
            HighlightedPlayer = highlightedPlayer;
            Group = group;
        }
    }
}
