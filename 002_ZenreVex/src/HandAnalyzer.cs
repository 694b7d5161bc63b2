using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// Checks one hand against filters for each of its players. The players' hand values are
    /// worked out once, on the first filter that needs them.
    /// </summary>
    public class HandAnalyzer
    {
        private readonly Hand hand;
        private readonly ActionHitsRanges ranges;
        private HandAnylizerHs handStrength;

        /// <summary>
        /// The statistic ranges of filters' actions are not checked.
        /// </summary>
        public HandAnalyzer(Hand hand)
            : this(hand, null)
        {
        }

        public HandAnalyzer(Hand hand, ActionHitsRanges ranges)
        {
            this.hand = hand;
            this.ranges = ranges;
        }

        public Hand Hand => hand;

        public HandAnylizerHs HandStrength => handStrength ?? (handStrength = new HandAnylizerHs(hand));

        /// <summary>
        /// The nicknames of the players whose play in the hand is a case of the filter.
        /// </summary>
        public List<string> CheckCases(FilterCheckProxy proxy)
        {
            return hand.Players.Where(x => Check(proxy, x).HitCaseOpp.Case).Select(x => x.Nickname).ToList();
        }

        public CheckFilterData Check(FilterCheckProxy proxy, PlayerInHand player)
        {
            return proxy.Check(hand, player, NeedsHandStrength(proxy) ? HandStrength : null, ranges);
        }

        /// <summary>
        /// Whether the group's filter holds the player's hand strength (or the board).
        /// </summary>
        public bool HitsHandStrength(FilterCheckProxy proxy, PlayerInHand player)
        {
            return proxy.BaseFilter != null && proxy.CheckHandStrength(player, NeedsHandStrength(proxy) ? HandStrength : null).Case;
        }

        private static bool NeedsHandStrength(FilterCheckProxy proxy) => proxy.HandStrengthProxy != null;
    }
}
