using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One player's seat at one replay step: stack, bet in front of him, cards and flags.
    /// </summary>
    public class ReplayerSeatState
    {
        public ReplayerHandState ParentHandState { get; set; }

        public PlayerInHand Player { get; set; }

        public string Nickname { get; set; }

        /// <summary>
        /// Seat index in the replayer layout (the profile's SeatIndex), not the room's seat number.
        /// </summary>
        public int SeatNmb { get; set; }

        public double Stacksize { get; set; }
        public double StacksizeInBB { get; set; }

        /// <summary>
        /// The chips put in on the current street and not yet swept into the pot.
        /// </summary>
        public double BetAmount { get; set; }
        public double BetAmountInBB { get; set; }

        /// <summary>
        /// What the player takes from the pot; set on the final state only.
        /// </summary>
        public double AmountInWonPot { get; set; }

        public PocketCards PocketCards { get; set; }

        public string ColorMarker { get; set; }

        public bool IsDealer { get; set; }
        public bool IsFolded { get; set; }

        /// <summary>
        /// The player whose turn it is at this step.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Cards face up.
        /// </summary>
        public bool IsCardsVisible { get; set; }

        /// <summary>
        /// Cards face down.
        /// </summary>
        public bool IsCardsHidden { get; set; }

        /// <summary>
        /// The step was this player's action, of type LastActionType.
        /// </summary>
        public bool DidActionLast { get; set; }
        public ActionTypes LastActionType { get; set; }

        public ReplayerSeatState Clone(ReplayerHandState parent)
        {
            var clone = (ReplayerSeatState)MemberwiseClone();
            clone.ParentHandState = parent;
            clone.DidActionLast = false;
            clone.IsActive = false;
            clone.AmountInWonPot = 0;
            return clone;
        }
    }
}
