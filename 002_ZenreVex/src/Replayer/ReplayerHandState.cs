/*
 * Holds one step of a replayed hand as plain values: the seats, the board cards, the pot in chips
 * and in big blinds alongside the pot it started from, the street, the last action and flags
 * marking the first, final and board-dealing steps. Every member is a field behind a get/set
 * property with no checks, except Seats, which is a public field, and GetSeatState, which finds a
 * seat in it by nickname.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerHandState
    {
        #region Fields
        private int _stateIndex;
        /// <summary>
        /// A public field rather than a property; GetSeatState reads it, so it must be set before
        /// any lookup.
        /// </summary>
        public List<ReplayerSeatState> Seats;
        private List<Card> _boardCards;
        private double _pot;
        private double _potInBb;
        /// <summary>
        /// Each amount has a chips twin and a big-blind twin, and nothing here keeps the two in
        /// step: whoever builds the state sets both.
        /// </summary>
        private double _initialPot;
        private double _initialPotInBb;
        private bool _isFinalState;
        private bool _isBoardDealingState;
        private Streets _street;
        private bool _isFirstState;
        private ActionInHand _lastActionInHand;
        #endregion

        #region Properties
        public int StateIndex
        {
            get { return _stateIndex; }
            set { _stateIndex = value; }
        }

        public List<Card> BoardCards
        {
            get { return _boardCards; }
            set { _boardCards = value; }
        }

        public double Pot
        {
            get { return _pot; }
            set { _pot = value; }
        }

        public double PotInBB
        {
            get { return _potInBb; }
            set { _potInBb = value; }
        }

        public double InitialPot
        {
            get { return _initialPot; }
            set { _initialPot = value; }
        }

        public double InitialPotInBB
        {
            get { return _initialPotInBb; }
            set { _initialPotInBb = value; }
        }

        public bool IsFinalState
        {
            get { return _isFinalState; }
            set { _isFinalState = value; }
        }

        public bool IsBoardDealingState
        {
            get { return _isBoardDealingState; }
            set { _isBoardDealingState = value; }
        }

        public Streets Street
        {
            get { return _street; }
            set { _street = value; }
        }

        public bool IsFirstState
        {
            get { return _isFirstState; }
            set { _isFirstState = value; }
        }

        public ActionInHand LastActionInHand
        {
            get { return _lastActionInHand; }
            set { _lastActionInHand = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the first seat whose Nickname equals the given one by exact, case-sensitive
        /// comparison, or null when none matches; with duplicate nicknames the earlier seat wins.
        /// </summary>
        public ReplayerSeatState GetSeatState(string nickname)
        {
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }
        #endregion
    }
}
