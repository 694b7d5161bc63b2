using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The replayer's non-WPF rules: the steps a processed hand is replayed in
    /// (ReplayerHandStatesBuilder, what ReplayerHandViewModel steps through) and the chips a bet
    /// is drawn with.
    /// </summary>
    public class ReplayerTests
    {
        private class NoRegs : IRegHelper
        {
            public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption) => false;
        }

        private static Hand CashHand() => Hand.FromHandHistoryOrThrow(string.Join("\r\n",
            "PokerStars Hand #200000000001: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 07:00:00 ET",
            "Table 'Alpha II' 6-max Seat #2 is the button",
            "Seat 1: Ann ($10 in chips)",
            "Seat 2: Bob ($12.50 in chips)",
            "Seat 3: Cid ($9 in chips)",
            "Seat 4: Hero ($10 in chips)",
            "Cid: posts small blind $0.05",
            "Hero: posts big blind $0.10",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Ah Kd]",
            "Ann: raises $0.20 to $0.30",
            "Bob: folds ",
            "Cid: folds ",
            "Hero: calls $0.20",
            "*** FLOP *** [As 7d 2c]",
            "Hero: checks ",
            "Ann: bets $0.40",
            "Hero: calls $0.40",
            "*** TURN *** [As 7d 2c] [9h]",
            "Hero: checks ",
            "Ann: checks ",
            "*** RIVER *** [As 7d 2c 9h] [Kc]",
            "Hero: bets $1",
            "Ann: calls $1",
            "*** SHOW DOWN ***",
            "Hero: shows [Ah Kd] (two pair, Aces and Kings)",
            "Ann: shows [Qc Qs] (a pair of Aces)",
            "Hero collected $3.30 from pot",
            "*** SUMMARY ***",
            "Total pot $3.45 | Rake $0.15",
            "Board [As 7d 2c 9h Kc]",
            "Seat 1: Ann showed [Qc Qs] and lost with a pair of Aces",
            "Seat 4: Hero (big blind) showed [Ah Kd] and won ($3.30) with two pair, Aces and Kings"), null, new NoRegs());

        [Fact]
        public void HandStates_StepThroughBlindsActionsDealsAndShowdown()
        {
            var states = ReplayerHandStatesBuilder.Build(CashHand(), null, showHerosCards: true, showOpponentsCards: false);

            // blinds, 4 preflop actions, flop deal + 3, turn deal + 2, river deal + 2, final
            Assert.Equal(16, states.Count);
            Assert.Equal(Enumerable.Range(0, 16), states.Select(x => x.StateIndex));
            Assert.True(states[0].IsFirstState);
            Assert.True(states[15].IsFinalState);
            Assert.Equal(new[] { 5, 9, 12 }, states.Select((s, i) => (s, i)).Where(x => x.s.IsBoardDealingState).Select(x => x.i));

            // The blinds are in front of the players; Hero sits at the bottom seat of the 6-max layout.
            var first = states[0];
            Assert.Equal(0.15, first.Pot, 6);
            Assert.Equal(0.10, first.GetSeatState("Hero").BetAmount, 6);
            Assert.Equal(9.90, first.GetSeatState("Hero").Stacksize, 6);
            Assert.Equal(3, first.GetSeatState("Hero").SeatNmb);
            Assert.Equal(new[] { 0, 1, 2, 3 }, first.Seats.Select(x => x.SeatNmb).OrderBy(x => x));
            Assert.True(first.GetSeatState("Bob").IsDealer);
            Assert.True(first.GetSeatState("Ann").IsActive);
            Assert.True(first.GetSeatState("Hero").IsCardsVisible);
            Assert.True(first.GetSeatState("Ann").IsCardsHidden);

            // Ann's raise is a total; Hero's call adds to his blind; a fold turns the cards away.
            var raise = states[1];
            Assert.True(raise.GetSeatState("Ann").DidActionLast);
            Assert.Equal(ActionTypes.Raise, raise.GetSeatState("Ann").LastActionType);
            Assert.Equal(0.30, raise.GetSeatState("Ann").BetAmount, 6);
            Assert.Equal(9.70, raise.GetSeatState("Ann").Stacksize, 6);
            Assert.True(states[2].GetSeatState("Bob").IsFolded);
            Assert.False(states[2].GetSeatState("Bob").IsCardsHidden);
            Assert.Equal(0.30, states[4].GetSeatState("Hero").BetAmount, 6);
            Assert.Equal(0.65, states[4].Pot, 6);

            // The flop deal sweeps the bets into the pot and puts three cards on the board.
            var flop = states[5];
            Assert.Equal(Streets.Flop, flop.Street);
            Assert.Equal(0.65, flop.InitialPot, 6);
            Assert.All(flop.Seats, x => Assert.Equal(0, x.BetAmount));
            Assert.Equal(3, flop.BoardCards.Count);
            Assert.Equal(5, states[14].BoardCards.Count);
            Assert.Equal(6.5, flop.PotInBB, 6);

            // Showdown: Hero takes the pot, both hands are face up, stacks are the hand's end.
            var final = states[15];
            Assert.Equal(3.30, final.GetSeatState("Hero").AmountInWonPot, 6);
            Assert.Equal(0, final.GetSeatState("Ann").AmountInWonPot, 6);
            Assert.True(final.GetSeatState("Ann").IsCardsVisible);
            Assert.Equal(11.60, final.GetSeatState("Hero").Stacksize, 6);
            Assert.Equal(8.30, final.GetSeatState("Ann").Stacksize, 6);
            Assert.Same(final, final.GetSeatState("Hero").ParentHandState);

            // Another player put on the bottom seat moves everyone round; known opponents' cards shown.
            var annBottom = ReplayerHandStatesBuilder.Build(CashHand(), "Ann", true, true);
            Assert.Equal(3, annBottom[0].GetSeatState("Ann").SeatNmb);
            Assert.Equal(0, annBottom[0].GetSeatState("Hero").SeatNmb);
            Assert.True(annBottom[0].GetSeatState("Ann").IsCardsVisible);
        }

        [Fact]
        public void Chips_FewestChipsLargestFirst_InHeapsOfOneValue()
        {
            var set = new List<ReplayerChip>
            {
                new ReplayerChip { Value = 0.05 }, new ReplayerChip { Value = 1 },
                new ReplayerChip { Value = 0.25 }, new ReplayerChip { Value = 5 },
            };

            var chips = ChipHelper.GetChips(3.30, set);
            Assert.Equal(new[] { 1, 1, 1, 0.25, 0.05 }, chips.Select(x => x.Value));
            Assert.Empty(ChipHelper.GetChips(0.01, set));

            var heaps = ChipHelper.GetChipHeaps(chips, 0, 2);
            Assert.Equal(new[] { 2, 1, 1, 1 }, heaps.Select(x => x.Count));
            Assert.Equal(new[] { 1, 1, 0.25, 0.05 }, heaps.Select(x => x[0].Value));
            Assert.Equal(2, ChipHelper.GetChipHeaps(chips, 2, 0).Count);
        }
    }
}
