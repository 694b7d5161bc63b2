using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The live hands seen at one table, in the order they arrived: the game being played and
    /// whether the hero has folded in it. A fast-fold client may repeat the hero's fold while its
    /// table animates, and the HUD ignores those repeats.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        /// <summary>
        /// How many of the last hands are kept.
        /// </summary>
        public const int MaxHandsKept = 10;

        private readonly object _lock = new object();
        private readonly List<Hand> _hands = new List<Hand>();

        /// <summary>
        /// Game number of the last hand received; -1 before the first.
        /// </summary>
        public long СurrentGamenumber { get; private set; } = -1;

        /// <summary>
        /// Whether the hero's fold has been received in the current game.
        /// </summary>
        public bool IsHerosFoldHappened { get; private set; }

        public void OnDynamicHandReceived(Hand hand)
        {
            lock (_lock)
            {
                if (hand.GameNumber != СurrentGamenumber)
                {
                    СurrentGamenumber = hand.GameNumber;
                    IsHerosFoldHappened = false;
                }
                else
                {
                    _hands.RemoveAll(x => x.GameNumber == hand.GameNumber);
                }

                _hands.Add(hand);
                if (_hands.Count > MaxHandsKept)
                    _hands.RemoveAt(0);

                if (hand.IsLastActionHerosFold())
                    IsHerosFoldHappened = true;
            }
        }

        /// <summary>
        /// The latest state of the last game received; null before the first.
        /// </summary>
        public Hand GetLastHand()
        {
            lock (_lock)
                return _hands.LastOrDefault();
        }
    }
}
