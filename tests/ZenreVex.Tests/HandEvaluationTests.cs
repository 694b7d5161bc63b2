/*
 * Checks the poker evaluators on hand-picked cards: the hand-value and draw flags for hole cards
 * on a board up to a given street, the best five cards with their deciding ranks, and the flop,
 * turn and river board masks. It also checks boolean hand-strength expressions and table titles.
 * It checks the delimited live messages of helper tools, where an action borrows the table handle
 * of the StartHand with the same game number. Cards are written rank then suit, two characters
 * each, and split by GetCards.
 */
using System.Collections.Generic;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Hand values, draws and board masks on known boards; filter expressions; live hand messages;
    /// table titles.
    /// </summary>
    public class HandEvaluationTests
    {
        private static List<Card> Cards(string cards) => cards.GetCards();

        private static HandValues Values(string hero, string board, Streets street) =>
            HandValueEvaluator.GetHandValueMask(Cards(hero), new Board(Cards(board)), street);

        [Fact]
        public void HandValueEvaluator_ClassifiesMadeHands()
        {
            // AK on an ace-high flop sets both TopPair and its top-kicker refinement.
            Assert.Equal(HandValues.TopPair | HandValues.TopPairTopKicker, Values("AsKd", "Ah7c2d", Streets.Flop));
            Assert.Equal(HandValues.OverPair, Values("QsQd", "9h7c2d", Streets.Flop));
            Assert.Equal(HandValues.Set, Values("7s7d", "9h7c2d", Streets.Flop));
            // Only the Flush flag is checked; the AND leaves out the hand's other flags.
            Assert.Equal(HandValues.Flush, Values("Ah3h", "Kh7h2h9c", Streets.Turn) & HandValues.Flush);
            // The turn card is not seen on the flop.
            Assert.Equal(HandValues.Air | HandValues.Ahigh | HandValues.AirWithTwoOvercards, Values("AsKd", "9h7c2dKh", Streets.Flop));
            // A royal flush on the board is everyone's hand: only FullHouseOrQuads.
            Assert.Equal(HandValues.FullHouseOrQuads, Values("2c3d", "AsKsQsJsTs", Streets.River));
            // Preflop there is no board to judge, so no flag is set.
            Assert.Equal(HandValues.NoValues, Values("AsKd", "Ah7c2d", Streets.Preflop));
        }

        [Fact]
        public void HandValueEvaluator_ClassifiesDraws()
        {
            // No pair: four hearts give a flush draw, the ace of hearts makes it the ace-high one,
            // and both hole cards are above the queen.
            Assert.Equal(HandValues.Air | HandValues.Ahigh | HandValues.AirWithTwoOvercards | HandValues.FlushDraw | HandValues.AhighFlushDraw,
                Values("AhKh", "Qh7h2c", Streets.Flop));
            // 9-8 with 7-6 is open-ended, completed by a 5 or a 10.
            Assert.Equal(HandValues.StraightDraw, Values("9s8d", "7c6h2s", Streets.Flop) & HandValues.StraightDraw);
            // J-9-8-7 needs exactly a 10; masking with both flags shows that StraightDraw is not
            // set.
            Assert.Equal(HandValues.Gutshot, Values("9s8d", "Jc7h2s", Streets.Flop) & (HandValues.Gutshot | HandValues.StraightDraw));
            // Top pair of queens with four hearts counts as a combo draw with a pair.
            Assert.Equal(HandValues.TopPair | HandValues.ComboDrawWithPair,
                Values("Qh9h", "Qc8h2h", Streets.Flop) & (HandValues.TopPair | HandValues.ComboDrawWithPair));
        }

        [Fact]
        public void DrawEvaluate_FindsDrawsOnlyBeforeTheRiver()
        {
            // Three hearts give only a backdoor flush, not a flush draw.
            var backdoor = new DrawEvaluate_Holdem(Cards("Ah5h"), Cards("Kh9c2d")).Evaluate();
            Assert.True(backdoor.Backdoor);
            Assert.False(backdoor.FlushDraw);

            // Two gutshots with different missing ranks count as a straight draw.
            Assert.True(new DrawEvaluate_Holdem(Cards("9s7d"), Cards("Jc8h5s")).Evaluate().StraightDraw);
            // Both straights of KQ on AJ9 need the same ten, so it is one gutshot.
            var broadway = new DrawEvaluate_Holdem(Cards("KsQd"), Cards("AcJh9s")).Evaluate();
            Assert.False(broadway.StraightDraw);
            Assert.True(broadway.Gutshot);

            // A-2-3-5 needs only a 4 for the wheel, one missing rank, so a gutshot.
            var wheel = new DrawEvaluate_Holdem(Cards("As2d"), Cards("3c5hKs")).Evaluate();
            Assert.False(wheel.StraightDraw);
            Assert.True(wheel.Gutshot);

            // A full five-card board is the river, and the result is all defaults.
            Assert.Equal(default(DrawEvaluationResult), new DrawEvaluate_Holdem(Cards("AhKh"), Cards("Qh7h2c3d9s")).Evaluate());
        }

        [Fact]
        public void PokerHandEvaluator_TakesTheBestFiveAndTheirDecidingRanks()
        {
            // The ace plays low in the wheel, so its top card is 5, not 14, and the straight beats
            // the pair of kings.
            var wheel = PokerHandEvaluator.GetBest5(Cards("Ah2c3d4s5hKdKc"));
            Assert.Equal(PokerHands.Straight, wheel.Type);
            Assert.Equal(5, wheel.TopCardNmb);

            var twoPairs = PokerHandEvaluator.GetBest5(Cards("KsKd7c7h2d2sAc"));
            Assert.Equal(PokerHands.TwoPairs, twoPairs.Type);
            // King is 13 and ace 14: kings and sevens with an ace kicker, the twos playing no
            // part.
            Assert.Equal(new[] { 13, 7, 14 }, new[] { twoPairs.TopCardNmb, twoPairs.SecondCardNmb, twoPairs.ThirdCardNmb });

            var boat = PokerHandEvaluator.GetBest5(Cards("8s8d8c5h5dAs5c"));
            Assert.Equal(PokerHands.FullHouse, boat.Type);
            // With two sets of trips, the eights make the house and the fives fill it.
            Assert.Equal(new[] { 8, 5 }, new[] { boat.TopCardNmb, boat.SecondCardNmb });

            // Evaluate also takes fewer than five cards.
            Assert.Equal(PokerHands.Pair, PokerHandEvaluator.Evaluate(Cards("KsKd5c")).Type);
        }

        [Fact]
        public void BoardToMaskConverter_DescribesEachStreet()
        {
            var board = new Board(Cards("Kh8h7cKdAh"));

            // The flop is K-8-7: king high, eight second, two hearts, and connected cards.
            Assert.Equal(FlopBoard.HighCardK | FlopBoard.SecondCard8 | FlopBoard.ThirdCard72 | FlopBoard.ExactlyTwoCardsOfOneSuit
                | FlopBoard.AnyTwoCardsAreConnected, BoardToMaskConverter.GetFlopMask(board));
            // The turn pairs the king, the one-pair pattern xxyz.
            Assert.Equal(TurnBoard.xxyz | TurnBoard.TurnCardK | TurnBoard.HighCardK | TurnBoard.SecondCard8
                | TurnBoard.AtLeast2CardsWith1Gap, BoardToMaskConverter.GetTurnMask(board));
            // The river ace is above the board's king and is its third heart.
            Assert.Equal(RiverBoard.RiverIsOvercard | RiverBoard.RiverCardA | RiverBoard.HighCardA | RiverBoard.SecondCardK
                | RiverBoard.ThirdCardToFlush, BoardToMaskConverter.GetRiverMask(board));

            // With too few cards for a street, the mask is 0 instead of an error.
            Assert.Equal((FlopBoard)0, BoardToMaskConverter.GetFlopMask(new Board(new List<Card>())));
            Assert.Equal((RiverBoard)0, BoardToMaskConverter.GetRiverMask(new Board(Cards("Kh8h7cKd"))));
            Assert.True((BoardToMaskConverter.GetFlopMask(new Board(Cards("5s5dKc"))) & FlopBoard.BoardPairedBelowThirdCard) != 0);
        }

        [Fact]
        public void HandStrengthExpressionHelper_EvaluatesBooleanExpressions()
        {
            Assert.True(HandStrengthExpressionHelper.Evaluate("(True or False) and !False"));
            Assert.False(HandStrengthExpressionHelper.Evaluate("True and (False or !True) and True and True"));
        }

        [Fact]
        public void DynamicMessageParser_ReadsAStartActionDealSequence()
        {
            // Three control characters split a message: f between fields, p between player groups
            // and d between values within a group.
            const char f = '\x1F', p = '\x1E', d = '\x1D';
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                $"StartHand{f}9001{f}4242{f}0.01{f}0.02{f}0{f}6{f}0{d}Hero{d}2.00{d}0{d}1{p}1{d}Villain{d}1.50{d}1{d}1{p}2{d}EmptySeat",
                SideSoftware.StarsHelper);
            Assert.Equal(9001, start.GameNumber);
            Assert.Equal((nint)4242, start.TableHwnd);
            Assert.Equal(0.02, start.BBAmount);
            Assert.Equal(2, start.Players.Count);
            Assert.Equal(("Hero", 1, Positions.BB, 2.0), (start.Players[0].Nickname, start.Players[0].SeatNmb, start.Players[0].Position, start.Players[0].InitialStacksize));
            Assert.Equal(Positions.SB, start.Players[1].Position);

            // The action text has no table handle; 4242 comes from the StartHand parsed earlier
            // for game 9001, so that message has to come first.
            var action = (ActionMessageData)DynamicMessageParser.Parse($"Action{f}9001{f}Villain{f}4{f}0.06", SideSoftware.StarsHelper);
            Assert.Equal((ActionTypes.Raise, 0.06, (nint)4242), (action.ActionType, action.BetAmount, action.TableHwnd));

            // Street 1 is the flop; the three card fields become the new board cards.
            var deal = (DealMessageData)DynamicMessageParser.Parse($"Deal{f}9001{f}1{f}As{f}Kd{f}2c", SideSoftware.StarsHelper);
            Assert.Equal(Streets.Flop, deal.Street);
            Assert.Equal("AsKd2c", string.Concat(deal.NewBoardCards));
        }

        [Fact]
        public void DynamicMessageParser_ReadsCaptionToolsInCentsWithHeroAndAnte()
        {
            const char f = '\x1F', d = '\x1D';
            // This tool writes the handle in hexadecimal, the blinds in cents (5 and 10 become
            // 0.05 and 0.10) and the hero's name in its own field.
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                $"StartHand{f}9002{f}1A2B{f}5{f}10{f}1{f}9{f}Hero{f}0{d}Hero{d}500{d}0{d}1", SideSoftware.StarsCaption);
            Assert.Equal((nint)0x1A2B, start.TableHwnd);
            Assert.Equal((0.05, 0.1, "Hero"), (start.SBAmount, start.BBAmount, start.Heroname));
            Assert.Equal(5.01, start.Players[0].InitialStacksize, 6);

            // A flop deal with empty card fields still yields three board cards.
            var pacificFlop = (DealMessageData)DynamicMessageParser.Parse($"Deal{f}9002{f}1{f}{f}", SideSoftware.PacificCaption);
            Assert.Equal(3, pacificFlop.NewBoardCards.Count);

            // 10h is read as the ten, written Th.
            var wpnTurn = (DealMessageData)DynamicMessageParser.Parse($"Deal{f}9002{f}2{f}10h", SideSoftware.WPNTools);
            Assert.Equal("Th", wpnTurn.NewBoardCards[0].ToString());

            // An unknown message type throws ArgumentException.
            Assert.Throws<System.ArgumentException>(() => DynamicMessageParser.Parse($"Chat{f}9002", SideSoftware.StarsHelper));
        }

        [Fact]
        public void TableTitleParsers_ReadGameAndTable()
        {
            // Each parser reads its own title layout; game, limit and variant flags come from the
            // words in the title.
            var mpn = new TableTitleDataHelperMPN().GetData("Cap Fixed - Redwood (35 Sec) 0 Plays - $20.00 6-Max No Ante $0.05/$0.10 USD - Hold'em");
            Assert.True(mpn.IsCap && mpn.IsLimit && mpn.IsHoldem);
            Assert.False(mpn.IsTourney || mpn.IsOmaha || mpn.IsZoom);

            var wpn = new TableTitleDataHelperWPN().GetData("Table 85 - Pot Limit - 6-Max - $0.02/$0.05 USD - Omaha");
            Assert.Equal("Table 85", wpn.TableName);
            Assert.True(wpn.IsPotLimit && wpn.IsOmaha);
            Assert.False(wpn.IsHoldem || wpn.IsCap);

            // The table name keeps everything before the first slash, and the Tournament segment
            // sets IsTourney.
            var winamax = new TableTitleDataParserWinamax().GetData("Expresso(123)#001 - NL Hold'em / Tournament / 10-20");
            Assert.Equal("Expresso(123)#001 - NL Hold'em", winamax.TableName);
            Assert.True(winamax.IsTourney);
            Assert.False(winamax.IsOmaha);
        }
    }
}
