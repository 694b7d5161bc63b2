using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Turns a processed hand into the steps the replayer shows: the table after the blinds, one
    /// state per action, one board-dealing state per street after preflop (bets swept into the
    /// pot, an uncalled bet back to its bettor) and a final state with the pot given to the winners.
    /// </summary>
    public static class ReplayerHandStatesBuilder
    {
        /// <summary>
        /// The player named nicknameOnPrefferedSeat (the hero when null) sits at the bottom seat
        /// (index tableSize / 2); the others follow in the room's seat order. Hero cards are shown
        /// when showHerosCards, known opponents' cards when showOpponentsCards; at showdown every
        /// known hand of a player who did not fold is shown.
        /// </summary>
        public static List<ReplayerHandState> Build(Hand hand, string nicknameOnPrefferedSeat, bool showHerosCards, bool showOpponentsCards)
        {
            var states = new List<ReplayerHandState>();
            var players = hand.Players.OrderBy(x => x.SeatNmb).ToList();
            int tableSize = GetTableSize(hand);
            string heroName = hand.Heroname ?? hand.HeroPlayerByConfig?.Nickname;
            var preferredPlayer = hand.GetPlayer(nicknameOnPrefferedSeat ?? heroName);
            int preferredIndex = preferredPlayer != null ? players.IndexOf(preferredPlayer) : 0;
            bool hasButton = players.Any(x => x.Position == Positions.BTN);
            double bb = hand.BBAmount;

            // State 0: blinds in front of the players, antes and dead small blinds in the pot.
            var first = new ReplayerHandState { StateIndex = 0, IsFirstState = true, Street = Streets.Preflop, Seats = new List<ReplayerSeatState>() };
            double deadMoney = 0;
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                double bet = (player.Position == Positions.BB ? hand.BBAmount : player.Position == Positions.SB && player.PostedSmallBlindFirst ? hand.SBAmount : 0)
                             + (player.PostedBigBlindOutOfQueue ? hand.BBAmount : 0);
                double dead = hand.Ante + (player.PostedSmallBlindOutOfQueue ? hand.SBAmount : 0);
                deadMoney += dead;
                bool isHero = player.Nickname == heroName;
                first.Seats.Add(new ReplayerSeatState
                {
                    ParentHandState = first,
                    Player = player,
                    Nickname = player.Nickname,
                    SeatNmb = (i - preferredIndex + tableSize / 2 + tableSize) % tableSize,
                    Stacksize = (player.InitialStacksize - bet - dead).RoundDeviation(),
                    BetAmount = bet.RoundDeviation(),
                    PocketCards = player.PocketCards,
                    IsDealer = hasButton ? player.Position == Positions.BTN : player.Position == Positions.SB,
                    IsCardsVisible = player.IsCardsKnown && (isHero ? showHerosCards : showOpponentsCards),
                    IsCardsHidden = !(player.IsCardsKnown && (isHero ? showHerosCards : showOpponentsCards)),
                });
            }
            first.InitialPot = deadMoney.RoundDeviation();
            first.BoardCards = new List<Card>();
            SetPot(first, bb);
            states.Add(first);

            var allActions = hand.GetAllActions().ToList();
            SetActive(first, allActions.FirstOrDefault());

            var last = first;
            var board = new List<Card>();
            foreach (var streetData in hand.StreetDatas.OrderBy(x => x.Street))
            {
                if (streetData.Street != Streets.Preflop)
                {
                    // The deal: bets go into the pot and the street's cards onto the board.
                    var deal = NextState(last, states.Count);
                    deal.Street = streetData.Street;
                    deal.IsBoardDealingState = true;
                    SweepBets(deal, last, allActions);
                    deal.Seats.ForEach(x => x.BetAmount = 0);
                    if (streetData.Street == Streets.Flop)
                        board.AddRange(streetData.BoardCards ?? new List<Card>());
                    else if (streetData.BoardStreetCard != null)
                        board.Add(streetData.BoardStreetCard);
                    deal.BoardCards = board.ToList();
                    SetPot(deal, bb);
                    SetActive(deal, streetData.Actions.FirstOrDefault());
                    states.Add(deal);
                    last = deal;
                }

                foreach (var action in streetData.Actions)
                {
                    var state = NextState(last, states.Count);
                    state.LastActionInHand = action;
                    var seat = state.GetSeatState(action.Nickname);
                    if (seat != null)
                    {
                        // A raise amount is the total bet; the other amounts are what is added.
                        double added = action.Type == ActionTypes.Raise ? action.Amount - seat.BetAmount : action.Amount;
                        seat.BetAmount = (seat.BetAmount + added).RoundDeviation();
                        seat.Stacksize = (seat.Stacksize - added).RoundDeviation();
                        seat.DidActionLast = true;
                        seat.LastActionType = action.Type;
                        if (action.Type == ActionTypes.Fold)
                        {
                            seat.IsFolded = true;
                            seat.IsCardsVisible = false;
                            seat.IsCardsHidden = false;
                        }
                    }
                    SetPot(state, bb);
                    int next = allActions.IndexOf(action) + 1;
                    SetActive(state, next < allActions.Count ? allActions[next] : null);
                    states.Add(state);
                    last = state;
                }
            }

            // The final state: stacks as the hand ends, the pot handed to the winners and the
            // showdown cards face up.
            var final = NextState(last, states.Count);
            final.IsFinalState = true;
            SweepBets(final, last, allActions);
            foreach (var seat in final.Seats)
            {
                seat.BetAmount = 0;
                seat.Stacksize = seat.Player.StacksizeOnHandsEnd;
                seat.AmountInWonPot = seat.Player.PotWonAtSd;
                if (!seat.IsFolded && seat.Player.IsCardsKnown && (seat.Player.WentToSd || seat.Nickname == heroName && showHerosCards))
                {
                    seat.IsCardsVisible = true;
                    seat.IsCardsHidden = false;
                }
            }
            SetPot(final, bb);
            states.Add(final);

            return states;
        }

        /// <summary>
        /// The layout size: the hand's table size, at least the number of players.
        /// </summary>
        public static int GetTableSize(Hand hand)
        {
            return System.Math.Max(hand.TableSize, hand.Players.Count);
        }

        private static ReplayerHandState NextState(ReplayerHandState prev, int index)
        {
            var state = new ReplayerHandState
            {
                StateIndex = index,
                Street = prev.Street,
                BoardCards = prev.BoardCards,
                InitialPot = prev.InitialPot,
            };
            state.Seats = prev.Seats.Select(x => x.Clone(state)).ToList();
            return state;
        }

        /// <summary>
        /// The bets of the state before go into the pot of this one; once the hand's last action
        /// is taken, an uncalled bet goes back to its bettor's stack instead.
        /// </summary>
        private static void SweepBets(ReplayerHandState state, ReplayerHandState last, List<ActionInHand> allActions)
        {
            if (last.LastActionInHand != null && last.LastActionInHand == allActions.Last())
            {
                foreach (var seat in state.Seats.Where(x => x.Player.UncalledBet > 0))
                {
                    seat.BetAmount = (seat.BetAmount - seat.Player.UncalledBet).RoundDeviation();
                    seat.Stacksize = (seat.Stacksize + seat.Player.UncalledBet).RoundDeviation();
                }
            }
            state.InitialPot = (last.InitialPot + state.Seats.Sum(x => x.BetAmount)).RoundDeviation();
        }

        private static void SetPot(ReplayerHandState state, double bb)
        {
            state.Pot = (state.InitialPot + state.Seats.Sum(x => x.BetAmount)).RoundDeviation();
            state.PotInBB = bb > 0 ? state.Pot / bb : 0;
            state.InitialPotInBB = bb > 0 ? state.InitialPot / bb : 0;
            foreach (var seat in state.Seats)
            {
                seat.StacksizeInBB = bb > 0 ? seat.Stacksize / bb : 0;
                seat.BetAmountInBB = bb > 0 ? seat.BetAmount / bb : 0;
            }
        }

        private static void SetActive(ReplayerHandState state, ActionInHand nextAction)
        {
            if (nextAction == null)
                return;
            var seat = state.GetSeatState(nextAction.Nickname);
            if (seat != null)
                seat.IsActive = true;
        }
    }
}
