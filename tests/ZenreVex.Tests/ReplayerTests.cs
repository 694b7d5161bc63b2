/*
 * Tests that replay a processed cash hand as the replayer's list of states, check how an amount is
 * drawn as chips and grouped into heaps, and check how range-research reports pick players.
 * ReplayerHandStatesBuilder.Build turns one processed Hand into numbered states, from the blinds
 * to the final state. The tests then read pot, stack, bet and card flags per seat through
 * GetSeatState. The range tests feed RangeReportBuilder an in-memory player source and a counting
 * observer, so they need no database or window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;
using ZenreVex.Replayer.Chips;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The replayer's non-WPF rules: the steps a processed hand is replayed in
    /// (ReplayerHandStatesBuilder, what ReplayerHandViewModel steps through) and the chips a bet
    /// is drawn with.
    /// </summary>
    public class ReplayerTests
    {
        /// <summary>
        /// Each call parses and processes the shared cash-hand text again. A test that builds
        /// states twice therefore works on two separately processed hands.
        /// </summary>
        private static Hand CashHand() => HandParsingTests.Process(HandParsingTests.PokerStarsCash());

        [Fact]
        public void HandStates_StepThroughBlindsActionsDealsAndShowdown()
        {
            // With no player named for the bottom seat, Hero lands on layout seat 3. Hero's cards
            // are shown and opponents' are not, so the raiser's cards start hidden and only turn
            // up at showdown.
            var states = ReplayerHandStatesBuilder.Build(CashHand(), null, showHerosCards: true, showOpponentsCards: false);

            // blinds, 4 preflop actions, flop deal + 3, turn deal + 2, river deal + 2, final
            Assert.Equal(16, states.Count);
            Assert.Equal(Enumerable.Range(0, 16), states.Select(x => x.StateIndex));
            Assert.True(states[0].IsFirstState);
            Assert.True(states[15].IsFinalState);
            // Trace of the indices: blinds 0, preflop actions 1–4, flop deal 5 and actions 6–8,
            // turn deal 9 and actions 10–11, river deal 12 and actions 13–14, final 15.
            Assert.Equal(new[] { 5, 9, 12 }, states.Select((s, i) => (s, i)).Where(x => x.s.IsBoardDealingState).Select(x => x.i));

            // The blinds are in front of the players; Hero sits at the bottom seat of the 6-max layout.
            var first = states[0];
            // Blinds count in Pot while they still lie in front of the players: a 0.05 small blind
            // plus Hero's 0.10 big blind gives 0.15.
            Assert.Equal(0.15, first.Pot, 6);
            Assert.Equal(0.10, first.GetSeatState("Hero").BetAmount, 6);
            // Stacks are shown after the blind has left them: 10.00 − 0.10 = 9.90.
            Assert.Equal(9.90, first.GetSeatState("Hero").Stacksize, 6);
            Assert.Equal(3, first.GetSeatState("Hero").SeatNmb);
            // Only the four players in the hand get seat states, and their layout numbers after
            // rotation are 0 to 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, first.Seats.Select(x => x.SeatNmb).OrderBy(x => x));
            Assert.True(first.GetSeatState("Bob").IsDealer);
            Assert.True(first.GetSeatState("Ann").IsActive);
            Assert.True(first.GetSeatState("Hero").IsCardsVisible);
            Assert.True(first.GetSeatState("Ann").IsCardsHidden);

            // Ann's raise is a total; Hero's call adds to his blind; a fold turns the cards away.
            var raise = states[1];
            Assert.True(raise.GetSeatState("Ann").DidActionLast);
            Assert.Equal(ActionTypes.Raise, raise.GetSeatState("Ann").LastActionType);
            // The bet shown is the total raised to, 0.30, and the stack drops by all of it: 10.00
            // − 0.30 = 9.70.
            Assert.Equal(0.30, raise.GetSeatState("Ann").BetAmount, 6);
            Assert.Equal(9.70, raise.GetSeatState("Ann").Stacksize, 6);
            Assert.True(states[2].GetSeatState("Bob").IsFolded);
            // A folded seat is not drawn with card backs, so IsCardsHidden turns false once it
            // folds.
            Assert.False(states[2].GetSeatState("Bob").IsCardsHidden);
            Assert.Equal(0.30, states[4].GetSeatState("Hero").BetAmount, 6);
            // Hero's call lifts his bet from 0.10 to 0.30. The pot then adds up as the two 0.30
            // bets plus the 0.05 small blind, 0.65.
            Assert.Equal(0.65, states[4].Pot, 6);

            // The flop deal sweeps the bets into the pot and puts three cards on the board.
            var flop = states[5];
            Assert.Equal(Streets.Flop, flop.Street);
            // InitialPot is the pot carried into the street, here all 0.65 swept in from the bets.
            Assert.Equal(0.65, flop.InitialPot, 6);
            Assert.All(flop.Seats, x => Assert.Equal(0, x.BetAmount));
            Assert.Equal(3, flop.BoardCards.Count);
            Assert.Equal(5, states[14].BoardCards.Count);
            // PotInBB divides by the 0.10 big blind: 0.65 / 0.10 = 6.5.
            Assert.Equal(6.5, flop.PotInBB, 6);

            // Showdown: Hero takes the pot, both hands are face up, stacks are the hand's end.
            var final = states[15];
            // AmountInWonPot is what a seat collects at showdown: 3.30 for Hero and nothing for
            // the loser.
            Assert.Equal(3.30, final.GetSeatState("Hero").AmountInWonPot, 6);
            Assert.Equal(0, final.GetSeatState("Ann").AmountInWonPot, 6);
            Assert.True(final.GetSeatState("Ann").IsCardsVisible);
            // Both players started at 10.00 and each put in 1.70. Hero ends at 10 − 1.70 + 3.30 =
            // 11.60 and the raiser at 10 − 1.70 = 8.30.
            Assert.Equal(11.60, final.GetSeatState("Hero").Stacksize, 6);
            Assert.Equal(8.30, final.GetSeatState("Ann").Stacksize, 6);
            // Each seat state points back to the hand state that holds it.
            Assert.Same(final, final.GetSeatState("Hero").ParentHandState);

            // Another player put on the bottom seat moves everyone round; known opponents' cards shown.
            var annBottom = ReplayerHandStatesBuilder.Build(CashHand(), "Ann", true, true);
            // Naming the raiser as the bottom player puts her on layout seat 3 and moves Hero to
            // seat 0.
            Assert.Equal(3, annBottom[0].GetSeatState("Ann").SeatNmb);
            Assert.Equal(0, annBottom[0].GetSeatState("Hero").SeatNmb);
            // With showOpponentsCards true, an opponent's known cards are face up from the first
            // state.
            Assert.True(annBottom[0].GetSeatState("Ann").IsCardsVisible);
        }

        /// <summary>
        /// Ann's all-in of 9 is called for 8: the uncalled 1 goes back to her when the bets are
        /// swept after the call, so the pot is 16 from then on and her stack 1.
        /// </summary>
        [Fact]
        public void HandStates_OfAnAllInWithAnUncalledBet_ReturnItToTheBettor()
        {
            var hand = HandParsingTests.Process(string.Join("\r\n",
                "PokerStars Hand #200000000009: Hold'em No Limit ($0.50/$1 USD) - 2020/06/01 07:00:00 ET",
                "Table 'Alpha II' 6-max Seat #1 is the button",
                "Seat 1: Ann ($9 in chips)",
                "Seat 2: Hero ($8 in chips)",
                "Ann: posts small blind $0.50",
                "Hero: posts big blind $1",
                "*** HOLE CARDS ***",
                "Dealt to Hero [Ah Kd]",
                "Ann: raises $8 to $9 and is all-in",
                "Hero: calls $7 and is all-in",
                "Uncalled bet ($1) returned to Ann",
                "*** FLOP *** [As 7d 2c]",
                "*** TURN *** [As 7d 2c] [9h]",
                "*** RIVER *** [As 7d 2c 9h] [Kc]",
                "*** SHOW DOWN ***",
                "Ann: shows [Qc Qs] (a pair of Queens)",
                "Hero: shows [Ah Kd] (two pair, Aces and Kings)",
                "Hero collected $16 from pot",
                "*** SUMMARY ***",
                "Total pot $16 | Rake $0",
                "Board [As 7d 2c 9h Kc]") + "\r\n");

            // The tuple trace runs as follows. The blinds give 0.50 + 1 = 1.5. The raise to 9
            // makes the pot 10 and her stack 0. Hero's call of 7 more makes 17 and his stack 0.
            // The first deal sweeps the bets and returns the uncalled 1 before the board, and the
            // last state pays Hero 16.
            var states = ReplayerHandStatesBuilder.Build(hand, null, true, true);

            // (pot, Ann's stack, Ann's bet, Hero's stack) at blinds, raise, call, three deals, end.
            Assert.Equal(new[] { (1.5, 8.5, 0.5, 7.0), (10, 0, 9, 7), (17, 0, 9, 0), (16, 1, 0, 0), (16, 1, 0, 0), (16, 1, 0, 0), (16, 1, 0, 16) },
                states.Select(x => (x.Pot, x.GetSeatState("Ann").Stacksize, x.GetSeatState("Ann").BetAmount, x.GetSeatState("Hero").Stacksize)));

            // A raise everyone folds to leaves the blinds and the called part in the pot.
            var folded = HandParsingTests.Process(string.Join("\r\n", HandParsingTests.PokerStarsCash().Split("\r\n").TakeWhile(x => !x.StartsWith("Hero: calls"))
                .Concat(new[] { "Hero: folds ", "Uncalled bet ($0.20) returned to Ann", "Ann collected $0.25 from pot", "*** SUMMARY ***", "Total pot $0.25 | Rake $0", "" })));
            // The cut history ends at the fold after the raise. The pot before the return is 0.05
            // + 0.10 + 0.30 = 0.45, and giving back the uncalled 0.20 leaves 0.25.
            Assert.Equal(0.25, ReplayerHandStatesBuilder.Build(folded, null, true, true).Last().Pot, 6);
        }

        [Fact]
        public void Chips_FewestChipsLargestFirst_InHeapsOfOneValue()
        {
            var set = new List<ReplayerChip>
            {
                new ReplayerChip { Value = 0.05 }, new ReplayerChip { Value = 1 },
                new ReplayerChip { Value = 0.25 }, new ReplayerChip { Value = 5 },
            };

            // The largest chip that still fits is taken again and again. For 3.30 that is three 1s
            // (3.00), then 0.25 (3.25), then 0.05 (3.30); the 5 never fits.
            var chips = ChipHelper.GetChips(3.30, set);
            Assert.Equal(new[] { 1, 1, 1, 0.25, 0.05 }, chips.Select(x => x.Value));
            // An amount below the smallest chip, 0.01 against 0.05, gives no chips at all.
            Assert.Empty(ChipHelper.GetChips(0.01, set));

            // Heaps hold chips of one value. With the arguments 0 and 2, the three 1-chips split
            // into heaps of 2 and 1, and the 0.25 and the 0.05 each sit alone.
            var heaps = ChipHelper.GetChipHeaps(chips, 0, 2);
            Assert.Equal(new[] { 2, 1, 1, 1 }, heaps.Select(x => x.Count));
            Assert.Equal(new[] { 1, 1, 0.25, 0.05 }, heaps.Select(x => x[0].Value));
            // With the two arguments swapped to 2 and 0, the same five chips fall into two heaps.
            Assert.Equal(2, ChipHelper.GetChipHeaps(chips, 2, 0).Count);
        }

        #region Range research

        /// <summary>
        /// Opportunities are fixed at 100, so the vpip, pfr and limp case counts read directly as
        /// percentages.
        /// </summary>
        private static BaseStats Stats(int hands, int vpip, int pfr, int limp) => new BaseStats
        {
            Hands = hands, VpipOpps = 100, VpipCases = vpip, PfrCases = pfr, LimpOpps = 100, LimpCases = limp,
        };

        [Fact]
        public void BaseStatsRange_HitsOnlyInsideEveryRange_AndDefaultReportIsUnfiltered()
        {
            // A right end of positive infinity leaves the hand count unbounded above. The limp
            // range is left unset here and does not filter.
            var range = new BaseStatsRange { VpipRange = new Range(20, 40), VpipPfrDifference = new Range(0, 10), HandsRange = new Range(100, double.PositiveInfinity) };
            Assert.True(range.Hits(Stats(500, 30, 25, 5)));
            Assert.False(range.Hits(Stats(500, 45, 40, 5)));   // vpip out
            Assert.False(range.Hits(Stats(500, 30, 10, 5)));   // vpip - pfr = 20
            Assert.False(range.Hits(Stats(50, 30, 25, 5)));    // too few hands
            Assert.Throws<ArgumentNullException>(() => range.Hits(null));

            // A report with only an empty expression is default. Setting IsFish or a base-stats
            // range makes it non-default.
            var report = new RangeReport { Expression = new StatisticalExpression() };
            Assert.True(report.IsDefault());
            report.IsFish = true;
            Assert.False(report.IsDefault());
            Assert.False(new RangeReport { Expression = new StatisticalExpression(), BaseStatsRange = range }.IsDefault());
        }

        /// <summary>
        /// Each player key maps to base stats, a regular flag, a colour marker and a hand count.
        /// Every player's data holds filter 1 with 1 case out of 2, so the summed cases equal the
        /// number of players found.
        /// </summary>
        private class Players : IRangeReportPlayersSource
        {
            public readonly Dictionary<NicknameRoom, (BaseStats stats, bool reg, ColorMarker marker, int hands)> All = new Dictionary<NicknameRoom, (BaseStats, bool, ColorMarker, int)>();
            public IEnumerable<NicknameRoom> GetPlayers() => All.Keys;
            public BaseStats GetBaseStats(NicknameRoom player) => All[player].stats;
            public bool IsReg(NicknameRoom player, GameTypeOption gameTypeOption) => All[player].reg;
            public ColorMarker GetColorMarker(NicknameRoom player) => All[player].marker;
            public GameTypeStatData GetPlayerData(NicknameRoom player, GameTypeOption gameTypeOption) => new GameTypeStatData
            {
                HandsCount = All[player].hands,
                FiltersData = new Dictionary<ushort, StatData> { { 1, new StatData { Cases = 1, Opportunities = 2 } } },
            };
            // "big" players have played more than 100 hands.
            public bool HitsExpression(StatisticalExpression expression, GameTypeStatData playerData) => expression.Value == "big" && playerData.HandsCount > 100;
        }

        /// <summary>
        /// Counts only the per-player callbacks, so the totals can be checked against the result's
        /// own counters.
        /// </summary>
        private class Observer : IRangeReportBuildObserver
        {
            public int Processed, Found, Loaded;
            public void OnFindingPlayersStarted() { }
            public void OnFindingPlayersCompleted() { }
            public void OnFindingPlayerProcessed() => Processed++;
            public void OnPlayerFound() => Found++;
            public void OnSavingStarted() { }
            public void OnSavingCompleted() { }
            public void OnLoadingDataStarted() { }
            public void OnPlayersDataLoaded() => Loaded++;
            public void OnLoadingDataCompleted() { }
        }

        [Fact]
        public void RangeReportBuilder_FindsMatchingPlayersAndAddsUpTheirData()
        {
            var marker = new ColorMarker { Color = "Red" };
            var source = new Players();
            NicknameRoom P(string n, Rooms r = Rooms.PokerStars) => new NicknameRoom { Nickname = n, Room = r };
            source.All[P("fish1")] = (Stats(300, 50, 5, 30), false, marker, 300);
            source.All[P("fish2")] = (Stats(150, 45, 8, 20), false, null, 150);
            source.All[P("reg")] = (Stats(900, 22, 18, 1), true, marker, 900);
            source.All[P("fish3", Rooms.Pacific)] = (Stats(400, 60, 5, 40), false, marker, 400);
            source.All[P("tight")] = (Stats(500, 10, 8, 0), false, null, 500);
            source.All[P("small")] = (Stats(50, 50, 5, 30), false, null, 50);

            // The report keeps non-regulars in one room with VPIP from 30 to 100. The regular is
            // out as a regular, fish3 by room, and tight by its VPIP of 10.
            var report = new RangeReport
            {
                IsFish = true,
                Room = Rooms.PokerStars,
                BaseStatsRange = new BaseStatsRange { VpipRange = new Range(30, 100) },
                Expression = new StatisticalExpression(),
            };
            var observer = new Observer();
            var result = new RangeReportBuilder(observer, source).BuildReport(report, CancellationToken.None);

            Assert.Equal(new[] { "fish1", "fish2", "small" }, result.FoundPlayers.Select(x => x.Nickname));
            Assert.Equal(6, result.PlayersProcessed);
            // Hands add up over the players found: 300 + 150 + 50 = 500. Each of them brings one
            // case of filter 1, making 3.
            Assert.Equal(500, result.Data.HandsCount);
            Assert.Equal(3, result.Data.FiltersData[1].Cases);
            // All six players are processed, and three are found and loaded.
            Assert.Equal((6, 3, 3), (observer.Processed, observer.Found, observer.Loaded));

            // A colour marker and an expression narrow it further; all rooms take fish3 in.
            report.Room = null;
            report.ColorMarkerId = marker.Id;
            // With the room cleared and the marker required, fish2 and small drop out for having
            // no marker, and fish3 from the other room comes in.
            Assert.Equal(new[] { "fish1", "fish3" }, new RangeReportBuilder(null, source).BuildReport(report, CancellationToken.None).FoundPlayers.Select(x => x.Nickname));
            // Guid.Empty as the marker id turns the marker filter off again.
            report.ColorMarkerId = Guid.Empty;
            report.Expression = new StatisticalExpression { Value = "big" };
            // The "big" expression drops small, which has only 50 hands.
            Assert.Equal(new[] { "fish1", "fish2", "fish3" }, new RangeReportBuilder(null, source).BuildReport(report, CancellationToken.None).FoundPlayers.Select(x => x.Nickname));

            // A cancelled build stops before the first player.
            var cancelled = new RangeReportBuilder(null, source).BuildReport(report, new CancellationToken(true));
            Assert.Empty(cancelled.FoundPlayers);
            Assert.Equal(0, cancelled.PlayersProcessed);
        }

        #endregion
    }
}
