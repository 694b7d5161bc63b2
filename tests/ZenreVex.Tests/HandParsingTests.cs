/*
 * Each history goes through Process, which throws on failure. One shared assertion method per game
 * checks the result, so every reader must agree on seats, positions, amounts, results and rake.
 * Further tests edit those texts with Replace to reach single rules: a bust that moves next-hand
 * positions, cut or unknown texts, a header without its number, a converter's table prefix, an
 * unclassified all-in with its equity and a missing seat line. Lines joins every history with CRLF
 * and ends it with one, which those Replace and Split calls depend on.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Hand histories of every supported room through Hand.FromHandHistory: ParseHelper picks the
    /// reader from the text, Hand.Process completes the hand. Every room plays the same cash hand
    /// (Ann raises, Hero defends the big blind and wins a showdown with two pair; rake 0.15) and
    /// the same tournament hand (Hero's bet takes it on the flop; level 100/200, ante 20).
    /// </summary>
    public class HandParsingTests
    {
        /// <summary>
        /// Passes null as the second argument and a RegHelper_EveryoneFish; throwing instead of
        /// returning null makes a failed parse fail the test with its own exception.
        /// </summary>
        internal static Hand Process(string hh) => Hand.FromHandHistoryOrThrow(hh, null, new ZenreVex.DataView.RegHelper_EveryoneFish());

        #region Cash hands

        [Fact]
        public void PokerStars_CashHand() => AssertCashHand(Process(PokerStarsCash()), Rooms.PokerStars, Currencies.Dollar);

        [Fact]
        public void Pacific_CashHand()
        {
            var hand = Process(PacificCash());
            AssertCashHand(hand, Rooms.Pacific, Currencies.Dollar);
            // The game number is checked for this format alone, read from its header.
            Assert.Equal(300000001, hand.GameNumber);
        }

        [Fact]
        public void Wpn_CashHand() => AssertCashHand(Process(WpnCash()), Rooms.WinningPokerNetwork, Currencies.Dollar);

        [Fact]
        public void IPoker_CashHand() => AssertCashHand(Process(IPokerCash()), Rooms.IPoker, Currencies.Dollar);

        [Fact]
        public void PartyPoker_CashHand() => AssertCashHand(Process(PartyCash()), Rooms.PartyPoker, Currencies.Dollar);

        [Fact]
        public void Winamax_CashHand() => AssertCashHand(Process(WinamaxCash()), Rooms.Winamax, Currencies.Euro);

        /// <summary>
        /// Four seats with the button on seat 2 give CO, BTN, SB, BB in seat order. The header's
        /// time must come out as the same DatePlayed whatever zone the text writes it in.
        /// </summary>
        private static void AssertCashHand(Hand hand, Rooms room, Currencies currency)
        {
            Assert.Equal(room, hand.Room);
            Assert.Equal(new DateTime(2020, 6, 1, 12, 0, 0), hand.DatePlayed);
            Assert.Equal(currency, hand.Currency);
            Assert.Equal(new[] { 1, 2, 3, 4 }, hand.Players.Select(p => p.SeatNmb));
            Assert.Equal(new[] { Positions.CO, Positions.BTN, Positions.SB, Positions.BB }, hand.Players.Select(p => p.Position));
            Assert.Equal("Hero", hand.Heroname);
            Assert.Equal(Positions.BB, hand.HeroPosition);
            Assert.Equal(0.05, hand.SBAmount, 6);
            Assert.Equal(0.10, hand.BBAmount, 6);

            // A raise's amount is the total the raiser reaches, 0.30, even where the text also
            // writes the 0.20 raised by.
            AssertAction(hand, Streets.Preflop, "Ann", ActionTypes.Raise, 0.30);
            AssertAction(hand, Streets.Flop, "Ann", ActionTypes.Bet, 0.40);
            AssertAction(hand, Streets.Turn, "Ann", ActionTypes.Check, 0);
            AssertAction(hand, Streets.River, "Hero", ActionTypes.Bet, 1.00);
            Assert.Equal("As7d2c9hKc", hand.Board);
            Assert.True(hand.GetPlayer("Ann").OpenRaisedPreflop);

            Assert.True(hand.HeroPlayer.IsWinner);
            // Hero put in 0.10 + 0.20 + 0.40 + 1.00 = 1.70 and collected 3.30, a net 1.60, and
            // Ann's 1.70 is all lost. The 3.45 put in less the 3.30 collected is the 0.15 rake,
            // which formats with no rake line must still yield.
            Assert.Equal(1.60, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-1.70, hand.GetPlayer("Ann").AmountWonInHand, 6);
            Assert.Equal(0.15, hand.Rake, 6);
        }

        private static void AssertAction(Hand hand, Streets street, string nickname, ActionTypes type, double amount)
        {
            // Takes the player's first action on that street.
            var action = hand.GetPlayersActionsOnStreet(nickname, street).First();
            Assert.Equal(type, action.Type);
            Assert.Equal(amount, action.Amount, 6);
        }

        #endregion

        #region Tournament hands

        /// <summary>
        /// Each id is the tournament number written in that history's header.
        /// </summary>
        [Fact]
        public void PokerStars_TournamentHand() => AssertTournamentHand(Process(PokerStarsTournament()), 90001, 10);

        [Fact]
        public void Pacific_TournamentHand() => AssertTournamentHand(Process(PacificTournament()), 90002, 10);

        /// <summary>
        /// This format writes no buy-in, so it is expected as 0 with no fee.
        /// </summary>
        [Fact]
        public void Wpn_TournamentHand() => AssertTournamentHand(Process(WpnTournament()), 90003, 0);

        [Fact]
        public void IPoker_TournamentHand() => AssertTournamentHand(Process(IPokerTournament()), 90004, 10);

        [Fact]
        public void PartyPoker_TournamentHand() => AssertTournamentHand(Process(PartyTournament()), 90005, 10);

        [Fact]
        public void Winamax_TournamentHand() => AssertTournamentHand(Process(WinamaxTournament()), 90006, 10);

        /// <summary>
        /// Bob busts, three-handed: Hero, the next button, is the small blind heads-up and Ann the
        /// big blind; Bob finishes third.
        /// </summary>
        [Fact]
        public void PokerStars_TournamentHandWithABust_SeatsTheTwoLeftHeadsUp()
        {
            var hand = Process(PokerStarsTournament()
                .Replace("Bob: calls 100\r\nHero: checks \r\n*** FLOP *** [2c 7d Js]\r\nBob: checks \r\nHero: bets 300\r\nBob: folds \r\nUncalled bet (300) returned to Hero\r\nHero collected 460 from pot",
                    "Bob: raises 3780 to 3980 and is all-in\r\nHero: calls 3780\r\n*** FLOP *** [2c 7d Js]\r\n*** TURN *** [2c 7d Js] [3h]\r\n*** RIVER *** [2c 7d Js 3h] [4s]\r\n" +
                    "*** SHOW DOWN ***\r\nBob: shows [Ah Kd]\r\nHero: shows [Qs Qh]\r\nHero collected 8020 from pot")
                .Replace("Total pot 460 | Rake 0\r\nBoard [2c 7d Js]", "Total pot 8020 | Rake 0\r\nBoard [2c 7d Js 3h 4s]"));

            // Bob's 4000 less the 20 ante goes in as 3980; the pot is 3 × 20 + 2 × 3980 = 8020,
            // and he ends with nothing.
            Assert.Equal(0, hand.GetPlayer("Bob").StacksizeOnHandsEnd, 6);
            Assert.Equal((Positions.SB, Positions.BB), (hand.HeroPlayer.EstimatedPositionInNextHand, hand.GetPlayer("Ann").EstimatedPositionInNextHand));
            Assert.Equal(3, hand.GetPlayer("Bob").TournamentInfo.Place);
        }

        /// <summary>
        /// The buy-in is 10 + 1 where the room writes it (WPN does not).
        /// </summary>
        private static void AssertTournamentHand(Hand hand, int tournamentId, double buyIn)
        {
            Assert.True(hand.IsTourney);
            Assert.Equal(Currencies.Chips, hand.Currency);
            Assert.Equal(tournamentId, hand.TournamentInfo.TournamentId);
            Assert.Equal(buyIn, hand.TournamentInfo.BuyIn, 6);
            // The fee is 1 wherever a buy-in is written and 0 where it is not.
            Assert.Equal(buyIn > 0 ? 1 : 0, hand.TournamentInfo.Rake, 6);
            // Each format writes blinds and ante in its own way, and all must give 100/200 with a
            // 20 ante.
            Assert.Equal((100d, 200d, 20d), (hand.SBAmount, hand.BBAmount, hand.Ante));
            // 360 is 100 + 200 + three antes of 20, the value M comes out at here.
            Assert.Equal(360, hand.M, 6);
            Assert.Equal(new[] { Positions.BTN, Positions.SB, Positions.BB }, hand.Players.Select(p => p.Position));

            AssertAction(hand, Streets.Preflop, "Bob", ActionTypes.Call, 100);
            AssertAction(hand, Streets.Flop, "Hero", ActionTypes.Bet, 300);
            // Hero's 300 flop bet goes uncalled and comes back, so it is counted apart from the
            // pot. Some formats write 760 collected, the 460 pot plus the returned 300, and all
            // must give 460 won.
            Assert.Equal(300, hand.HeroPlayer.UncalledBet, 6);
            Assert.Equal(460, hand.HeroPlayer.PotWonAtSd, 6);
            // Hero has 6000 − 20 − 200 + 460 = 6240 left, and Bob 4000 − 20 − 100 − 100 = 3780.
            Assert.Equal(6240, hand.HeroPlayer.StacksizeOnHandsEnd, 6);
            Assert.Equal(3780, hand.GetPlayer("Bob").StacksizeOnHandsEnd, 6);
            Assert.Equal(0, hand.Rake, 6);
        }

        #endregion

        #region Rules

        /// <summary>
        /// A text no reader knows, or a room's text cut after its header: FromHandHistoryOrThrow
        /// throws HandParsingException, FromHandHistory gives null.
        /// </summary>
        [Fact]
        public void MalformedHistories_AreRejected()
        {
            // Keeps the first two lines of each cash history, so every reader sees a header it
            // knows but no hand, and adds a text that matches no reader.
            var broken = new[] { PokerStarsCash(), PacificCash(), WpnCash(), IPokerCash(), PartyCash(), WinamaxCash() }
                .Select(hh => string.Join("\r\n", hh.Split("\r\n").Take(2)))
                .Append("no hand history here");

            foreach (var hh in broken)
            {
                Assert.Throws<HandParsingException>(() => Process(hh));
                Assert.Null(Hand.FromHandHistory(hh, null, new ZenreVex.DataView.RegHelper_EveryoneFish()));
            }
        }

        /// <summary>
        /// A PokerStars header that lost its hand number is refused with the reader's own error,
        /// not read under the first number later in the line.
        /// </summary>
        [Fact]
        public void PokerStarsHeaderWithoutHandNumber_IsRefused()
        {
            string hh = PokerStarsCash().Replace("Hand #200000000001:", "Hand #:");

            var e = Assert.Throws<HandParsingException>(() => Process(hh));
            // The reader's own message is carried as the inner exception of HandParsingException.
            Assert.Equal("No hand number", e.InnerException?.Message);
            Assert.Null(Hand.FromHandHistory(hh, null, new ZenreVex.DataView.RegHelper_EveryoneFish()));
        }

        /// <summary>
        /// PokerStars-format text a converter wrote for another room names the room in the table
        /// name: the hand belongs to that room, in PokerStars format. Read back from the database
        /// under that room, it is found again.
        /// </summary>
        [Fact]
        public void ConvertedHistory_TakesTheRoomFromTheTableName()
        {
            // The first argument is kept as IdInDatabase, and the room argument is the one the
            // table prefix names.
            var hand = Hand.FromDatabaseHh(7, Rooms.GGNet, PokerStarsCash().Replace("Table 'Alpha II'", "Table 'GG_Alpha II'"), new ZenreVex.DataView.RegHelper_EveryoneFish());

            Assert.Equal(7, hand.IdInDatabase);
            Assert.Equal(Rooms.GGNet, hand.Room);
            // Room is where the hand belongs, HhFormatRoom the format the text is written in; the
            // table name keeps its prefix.
            Assert.Equal(Rooms.PokerStars, hand.HhFormatRoom);
            Assert.Equal(HhConverters.PlanetConverter, hand.Converter);
            Assert.Equal("GG_Alpha II", hand.TableName);
        }

        /// <summary>
        /// An all-in the text does not classify (PartyPoker "is all-In") over a bet becomes a raise
        /// to the total; an all-in before the river gets its equity over the remaining cards: AhKh
        /// against QcQd on 2h 7h 9c 3s wins on 15 of 44 rivers.
        /// </summary>
        [Fact]
        public void UnclassifiedAllin_IsARaise_AndGetsAllinEquity()
        {
            var hand = Process(PartyAllin());

            var allin = hand.GetPlayersLastActionOnStreet("Ann", Streets.Turn);
            // Preflop each puts in 0.30. On the turn, Ann's all-in for her last 9.70 answers a
            // 0.50 bet, so it is recorded as a raise to 9.70. Hero calls 9.20 more, both have 10
            // in, the pot is 20, and the 19.50 won leaves 0.50 rake.
            Assert.Equal((ActionTypes.Raise, 9.70), (allin.Type, allin.Amount));
            Assert.True(hand.HasAllinComparison);
            // Of the 44 unseen cards, 9 hearts, 3 aces and 3 kings win for Hero: 9 + 3 + 3 = 15.
            Assert.Equal(15.0 / 44, hand.HeroPlayer.WinAllInChance, 6);
            // The pot of 20 less its share of the 0.50 rake, taken against the final pot of 19.50:
            // 0.50 * 20 / 19.50 = 0.51.
            const double pot = 20 - 0.51;
            Assert.Equal(Math.Round(pot * 15 / 44, 2), hand.HeroPlayer.AllInEvInHand, 6);
            // Ann's share uses the other 29 of 44 rivers on the same pot.
            Assert.Equal(Math.Round(pot * 29 / 44, 2), hand.GetPlayer("Ann").AllInEvInHand, 6);
        }

        /// <summary>
        /// Pacific may leave the big blind's poster out of the seats: the reader seats him after
        /// the small blind with 100 big blinds, which here rebuilds the same hand.
        /// </summary>
        [Fact]
        public void Pacific_BigBlindPosterMissingFromTheSeats_IsSeatedAfterTheSmallBlind()
        {
            var hand = Process(PacificCash().Replace("Seat 4: Hero ( $10 )\r\n", string.Empty));

            AssertCashHand(hand, Rooms.Pacific, Currencies.Dollar);
            // 100 big blinds of 0.10 is 10, the stack the removed line gave, which is why the full
            // cash assertions still pass.
            Assert.Equal(10, hand.HeroPlayer.InitialStacksize, 6);
        }

        /// <summary>
        /// The full-ring aliases (EP1 = UTG ...) must not change how seats are written.
        /// </summary>
        [Fact]
        public void Positions_KeepTheirSeatNames()
        {
            // EP1, UTG1 and EP3 are three adjacent seats written as one span from the first name
            // to the last; a seat apart from them follows after a comma.
            Assert.Equal("UTG-UTG2,BTN", (Positions.EP1 | Positions.UTG1 | Positions.EP3 | Positions.BTN).ToStringRepresentation());
            // An alias sharing its value with MP prints as MP.
            Assert.Equal("MP", Positions.MP3.ToString());
        }

        #endregion

        #region Hand histories

        /// <summary>
        /// Joins with CRLF and ends with one, so each history ends in a line break and edits can
        /// match whole lines including \r\n.
        /// </summary>
        private static string Lines(params string[] lines) => string.Join("\r\n", lines) + "\r\n";

        /// <summary>
        /// The cash hand in the first format: raises written as increment and total, amounts with a
        /// dollar sign, and a summary with total pot and rake.
        /// </summary>
        internal static string PokerStarsCash() => Lines(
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
            "Seat 4: Hero (big blind) showed [Ah Kd] and won ($3.30) with two pair, Aces and Kings");

        /// <summary>
        /// The tournament hand in the first format: id, 10 + 1 buy-in and the 100/200 level in the
        /// header, antes posted before blinds; the bust test edits its call-to-flop lines and its
        /// pot line.
        /// </summary>
        internal static string PokerStarsTournament() => Lines(
            "PokerStars Hand #200000000002: Tournament #90001, $10+$1 USD Hold'em No Limit - Level III (100/200) - 2020/06/01 07:30:00 ET",
            "Table '90001 2' 9-max Seat #1 is the button",
            "Seat 1: Ann (5000 in chips)",
            "Seat 2: Bob (4000 in chips)",
            "Seat 3: Hero (6000 in chips)",
            "Ann: posts the ante 20",
            "Bob: posts the ante 20",
            "Hero: posts the ante 20",
            "Bob: posts small blind 100",
            "Hero: posts big blind 200",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Qs Qh]",
            "Ann: folds ",
            "Bob: calls 100",
            "Hero: checks ",
            "*** FLOP *** [2c 7d Js]",
            "Bob: checks ",
            "Hero: bets 300",
            "Bob: folds ",
            "Uncalled bet (300) returned to Hero",
            "Hero collected 460 from pot",
            "*** SUMMARY ***",
            "Total pot 460 | Rake 0",
            "Board [2c 7d Js]");

        /// <summary>
        /// Amounts in square brackets; the raise is written as its total, 0.30, and the call as the
        /// 0.20 added. There is no rake line, so the 0.15 follows from the 3.45 put in and the 3.30
        /// collected.
        /// </summary>
        internal static string PacificCash() => Lines(
            "#Game No : 300000001",
            "***** 888poker Hand History for Game 300000001 *****",
            "$0.05/$0.10 Blinds No Limit Holdem - *** 01 06 2020 12:00:00",
            "Table Aberdeen 6 Max (Real Money)",
            "Seat 2 is the button",
            "Total number of players : 4",
            "Seat 1: Ann ( $10 )",
            "Seat 2: Bob ( $12.50 )",
            "Seat 3: Cid ( $9 )",
            "Seat 4: Hero ( $10 )",
            "Cid posts small blind [$0.05]",
            "Hero posts big blind [$0.10]",
            "** Dealing down cards **",
            "Dealt to Hero [ Ah, Kd ]",
            "Ann raises [$0.30]",
            "Bob folds",
            "Cid folds",
            "Hero calls [$0.20]",
            "** Dealing flop ** [ As, 7d, 2c ]",
            "Hero checks",
            "Ann bets [$0.40]",
            "Hero calls [$0.40]",
            "** Dealing turn ** [ 9h ]",
            "Hero checks",
            "Ann checks",
            "** Dealing river ** [ Kc ]",
            "Hero bets [$1]",
            "Ann calls [$1]",
            "** Summary **",
            "Hero shows [ Ah, Kd ]",
            "Ann shows [ Qc, Qs ]",
            "Hero collected [ $3.30 ]");

        /// <summary>
        /// Chip counts with thousands separators, as 5,000, and a buy-in written with spaces around
        /// the plus.
        /// </summary>
        private static string PacificTournament() => Lines(
            "#Game No : 300000002",
            "***** 888poker Hand History for Game 300000002 *****",
            "100/200 Blinds No Limit Holdem - *** 01 06 2020 12:30:00",
            "Tournament #90002 $10 + $1 - Table #2 9 Max (Real Money)",
            "Seat 1 is the button",
            "Total number of players : 3",
            "Seat 1: Ann ( 5,000 )",
            "Seat 2: Bob ( 4,000 )",
            "Seat 3: Hero ( 6,000 )",
            "Ann posts ante [20]",
            "Bob posts ante [20]",
            "Hero posts ante [20]",
            "Bob posts small blind [100]",
            "Hero posts big blind [200]",
            "** Dealing down cards **",
            "Dealt to Hero [ Qs, Qh ]",
            "Ann folds",
            "Bob calls [100]",
            "Hero checks",
            "** Dealing flop ** [ 2c, 7d, Js ]",
            "Bob checks",
            "Hero bets [300]",
            "Bob folds",
            "** Summary **",
            "Hero collected [ 460 ]");

        /// <summary>
        /// Hole cards arrive one line per card, the raise is written as its total, and the summary
        /// lists each player's bets, collects and net result.
        /// </summary>
        private static string WpnCash() => Lines(
            "Game started at: 2020/6/1 12:0:0",
            "Game ID: 400000001 0.05/0.10 (PRR) Aberdeen (Hold'em)",
            "Seat 2 is the button.",
            "Seat 1: Ann (10).",
            "Seat 2: Bob (12.50).",
            "Seat 3: Cid (9).",
            "Seat 4: Hero (10).",
            "Player Cid has small blind (0.05)",
            "Player Hero has big blind (0.10)",
            "Player Ann received a card.",
            "Player Ann received a card.",
            "Player Hero received card: [Ah]",
            "Player Hero received card: [Kd]",
            "Player Ann raises (0.30)",
            "Player Bob folds",
            "Player Cid folds",
            "Player Hero calls (0.20)",
            "*** FLOP ***: [As 7d 2c]",
            "Player Hero checks",
            "Player Ann bets (0.40)",
            "Player Hero calls (0.40)",
            "*** TURN ***: [As 7d 2c] [9h]",
            "Player Hero checks",
            "Player Ann checks",
            "*** RIVER ***: [As 7d 2c 9h] [Kc]",
            "Player Hero bets (1)",
            "Player Ann calls (1)",
            "------ Summary ------",
            "Pot: 3.45. Rake 0.15",
            "Board: [As 7d 2c 9h Kc]",
            "*Player Hero shows: Two pairs. Aces and Kings [Ah Kd]. Bets: 1.70. Collects: 3.30. Wins: 1.60.",
            "Player Ann shows: One pair of Aces [Qc Qs]. Bets: 1.70. Collects: 0. Loses: 1.70.",
            "Player Bob does not show cards.Bets: 0. Collects: 0. Loses: 0.",
            "Player Cid does not show cards.Bets: 0.05. Collects: 0. Loses: 0.05.",
            "Game ended at: 2020/6/1 12:1:0");

        /// <summary>
        /// No buy-in anywhere in the text, hence 0 in its test; the summary already leaves out the
        /// returned 300, with Hero's bets at 220 and collects at 460.
        /// </summary>
        private static string WpnTournament() => Lines(
            "Game started at: 2020/6/1 12:30:0",
            "Game ID: 400000002 100/200 Tournament #90003 Table 2 (Hold'em)",
            "Seat 1 is the button.",
            "Seat 1: Ann (5000).",
            "Seat 2: Bob (4000).",
            "Seat 3: Hero (6000).",
            "Player Ann has ante (20)",
            "Player Bob has ante (20)",
            "Player Hero has ante (20)",
            "Player Bob has small blind (100)",
            "Player Hero has big blind (200)",
            "Player Hero received card: [Qs]",
            "Player Hero received card: [Qh]",
            "Player Ann folds",
            "Player Bob calls (100)",
            "Player Hero checks",
            "*** FLOP ***: [2c 7d Js]",
            "Player Bob checks",
            "Player Hero bets (300)",
            "Player Bob folds",
            "------ Summary ------",
            "Pot: 460. Rake 0",
            "Board: [2c 7d Js]",
            "*Player Hero mucks (does not show cards). Bets: 220. Collects: 460. Wins: 240.",
            "Player Ann does not show cards.Bets: 20. Collects: 0. Loses: 20.",
            "Player Bob does not show cards.Bets: 220. Collects: 0. Loses: 220.",
            "Game ended at: 2020/6/1 12:31:0");

        /// <summary>
        /// XML: one player element per seat with chips, dealer, bet, win and rake attributes,
        /// rounds of actions with numeric type codes, and cards written suit first.
        /// </summary>
        internal static string IPokerCash() => Lines(
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
            "<session sessioncode=\"600000001\">",
            "  <general>",
            "    <mode>real</mode>",
            "    <gametype>Holdem NL $0.05/$0.10</gametype>",
            "    <tablename>Aberdeen</tablename>",
            "    <tablecurrency>USD</tablecurrency>",
            "    <smallblind>$0.05</smallblind>",
            "    <bigblind>$0.10</bigblind>",
            "    <nickname>Hero</nickname>",
            "    <tablesize>6</tablesize>",
            "  </general>",
            "  <game gamecode=\"600000001\">",
            "    <general>",
            "      <startdate>2020-06-01 12:00:00</startdate>",
            "      <players>",
            "        <player seat=\"1\" name=\"Ann\" chips=\"$10\" dealer=\"0\" win=\"$0\" bet=\"$1.70\" rakeamount=\"$0\" />",
            "        <player seat=\"2\" name=\"Bob\" chips=\"$12.50\" dealer=\"1\" win=\"$0\" bet=\"$0\" rakeamount=\"$0\" />",
            "        <player seat=\"3\" name=\"Cid\" chips=\"$9\" dealer=\"0\" win=\"$0\" bet=\"$0.05\" rakeamount=\"$0\" />",
            "        <player seat=\"4\" name=\"Hero\" chips=\"$10\" dealer=\"0\" win=\"$3.30\" bet=\"$1.70\" rakeamount=\"$0.15\" />",
            "      </players>",
            "    </general>",
            "    <round no=\"0\">",
            "      <action no=\"1\" player=\"Cid\" type=\"1\" sum=\"$0.05\" />",
            "      <action no=\"2\" player=\"Hero\" type=\"2\" sum=\"$0.10\" />",
            "    </round>",
            "    <round no=\"1\">",
            "      <cards type=\"Pocket\" player=\"Hero\">HA DK</cards>",
            "      <cards type=\"Pocket\" player=\"Ann\">CQ SQ</cards>",
            "      <cards type=\"Pocket\" player=\"Bob\">X X</cards>",
            "      <action no=\"3\" player=\"Ann\" type=\"23\" sum=\"$0.30\" />",
            "      <action no=\"4\" player=\"Bob\" type=\"0\" sum=\"$0\" />",
            "      <action no=\"5\" player=\"Cid\" type=\"0\" sum=\"$0\" />",
            "      <action no=\"6\" player=\"Hero\" type=\"3\" sum=\"$0.20\" />",
            "    </round>",
            "    <round no=\"2\">",
            "      <cards type=\"Flop\" player=\"\">SA D7 C2</cards>",
            "      <action no=\"7\" player=\"Hero\" type=\"4\" sum=\"$0\" />",
            "      <action no=\"8\" player=\"Ann\" type=\"5\" sum=\"$0.40\" />",
            "      <action no=\"9\" player=\"Hero\" type=\"3\" sum=\"$0.40\" />",
            "    </round>",
            "    <round no=\"3\">",
            "      <cards type=\"Turn\" player=\"\">H9</cards>",
            "      <action no=\"10\" player=\"Hero\" type=\"4\" sum=\"$0\" />",
            "      <action no=\"11\" player=\"Ann\" type=\"4\" sum=\"$0\" />",
            "    </round>",
            "    <round no=\"4\">",
            "      <cards type=\"River\" player=\"\">CK</cards>",
            "      <action no=\"12\" player=\"Hero\" type=\"5\" sum=\"$1\" />",
            "      <action no=\"13\" player=\"Ann\" type=\"3\" sum=\"$1\" />",
            "    </round>",
            "  </game>",
            "</session>");

        /// <summary>
        /// Hero's win attribute is 760, the 460 pot plus his returned 300, while the test expects
        /// 460 won.
        /// </summary>
        private static string IPokerTournament() => Lines(
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
            "<session sessioncode=\"600000002\">",
            "  <general>",
            "    <mode>real</mode>",
            "    <gametype>Holdem NL Tournament</gametype>",
            "    <tournamentcode>90004</tournamentcode>",
            "    <tournamentname>Sunday</tournamentname>",
            "    <buyin>$10 + $1</buyin>",
            "    <tablename>Sunday, 2</tablename>",
            "    <nickname>Hero</nickname>",
            "    <tablesize>9</tablesize>",
            "  </general>",
            "  <game gamecode=\"600000002\">",
            "    <general>",
            "      <startdate>2020-06-01 12:30:00</startdate>",
            "      <players>",
            "        <player seat=\"1\" name=\"Ann\" chips=\"5000\" dealer=\"1\" win=\"0\" bet=\"20\" />",
            "        <player seat=\"2\" name=\"Bob\" chips=\"4000\" dealer=\"0\" win=\"0\" bet=\"220\" />",
            "        <player seat=\"3\" name=\"Hero\" chips=\"6000\" dealer=\"0\" win=\"760\" bet=\"520\" />",
            "      </players>",
            "    </general>",
            "    <round no=\"0\">",
            "      <action no=\"1\" player=\"Ann\" type=\"15\" sum=\"20\" />",
            "      <action no=\"2\" player=\"Bob\" type=\"15\" sum=\"20\" />",
            "      <action no=\"3\" player=\"Hero\" type=\"15\" sum=\"20\" />",
            "      <action no=\"4\" player=\"Bob\" type=\"1\" sum=\"100\" />",
            "      <action no=\"5\" player=\"Hero\" type=\"2\" sum=\"200\" />",
            "    </round>",
            "    <round no=\"1\">",
            "      <cards type=\"Pocket\" player=\"Hero\">SQ HQ</cards>",
            "      <action no=\"6\" player=\"Ann\" type=\"0\" sum=\"0\" />",
            "      <action no=\"7\" player=\"Bob\" type=\"3\" sum=\"100\" />",
            "      <action no=\"8\" player=\"Hero\" type=\"4\" sum=\"0\" />",
            "    </round>",
            "    <round no=\"2\">",
            "      <cards type=\"Flop\" player=\"\">C2 D7 SJ</cards>",
            "      <action no=\"9\" player=\"Bob\" type=\"4\" sum=\"0\" />",
            "      <action no=\"10\" player=\"Hero\" type=\"5\" sum=\"300\" />",
            "      <action no=\"11\" player=\"Bob\" type=\"0\" sum=\"0\" />",
            "    </round>",
            "  </game>",
            "</session>");

        /// <summary>
        /// No summary section, so the rake has to come from what was put in and what was won;
        /// amounts end with USD.
        /// </summary>
        private static string PartyCash() => Lines(
            "***** Hand History for Game 500000001 *****",
            "$0.05/$0.10 USD NL Texas Hold'em - Monday, June 01, 08:00:00 EDT 2020",
            "Table Melbourne (Real Money)",
            "Seat 2 is the button",
            "Total number of players : 4/6",
            "Seat 1: Ann ( $10 USD )",
            "Seat 2: Bob ( $12.50 USD )",
            "Seat 3: Cid ( $9 USD )",
            "Seat 4: Hero ( $10 USD )",
            "Cid posts small blind [$0.05 USD].",
            "Hero posts big blind [$0.10 USD].",
            "** Dealing down cards **",
            "Dealt to Hero [  Ah Kd ]",
            "Ann raises [$0.30 USD]",
            "Bob folds",
            "Cid folds",
            "Hero calls [$0.20 USD]",
            "** Dealing Flop ** [ As, 7d, 2c ]",
            "Hero checks",
            "Ann bets [$0.40 USD]",
            "Hero calls [$0.40 USD]",
            "** Dealing Turn ** [ 9h ]",
            "Hero checks",
            "Ann checks",
            "** Dealing River ** [ Kc ]",
            "Hero bets [$1 USD]",
            "Ann calls [$1 USD]",
            "Hero shows [ Ah, Kd ]two pairs, Aces and Kings.",
            "Ann shows [ Qc, Qs ]a pair of Aces.",
            "Hero wins $3.30 USD from the main pot with two pairs, Aces and Kings.");

        /// <summary>
        /// Blinds and ante together in the header, as 100/200 -20, and a win line of 760 chips that
        /// includes the returned 300.
        /// </summary>
        private static string PartyTournament() => Lines(
            "***** Hand History for Game 500000002 *****",
            "NL Texas Hold'em $10+$1 USD Buy-in Trny:90005 Level:3  Blinds-Antes(100/200 -20) - Monday, June 01, 08:30:00 EDT 2020",
            "Table  Sit & Go 90005 (No Rebuys) Table #2 (Real Money)",
            "Seat 1 is the button",
            "Total number of players : 3/9",
            "Seat 1: Ann ( 5,000 )",
            "Seat 2: Bob ( 4,000 )",
            "Seat 3: Hero ( 6,000 )",
            "Ann posts ante [20]",
            "Bob posts ante [20]",
            "Hero posts ante [20]",
            "Bob posts small blind [100].",
            "Hero posts big blind [200].",
            "** Dealing down cards **",
            "Dealt to Hero [  Qs Qh ]",
            "Ann folds",
            "Bob calls [100]",
            "Hero checks",
            "** Dealing Flop ** [ 2c, 7d, Js ]",
            "Bob checks",
            "Hero bets [300]",
            "Bob folds",
            "Hero wins 760 chips from the main pot");

        /// <summary>
        /// A heads-up hand for the all-in test, whose all-in line says only "is all-In" with an
        /// amount, neither bet nor raise.
        /// </summary>
        private static string PartyAllin() => Lines(
            "***** Hand History for Game 500000003 *****",
            "$0.05/$0.10 USD NL Texas Hold'em - Monday, June 01, 09:00:00 EDT 2020",
            "Table Melbourne (Real Money)",
            "Seat 1 is the button",
            "Total number of players : 2/6",
            "Seat 1: Hero ( $10 USD )",
            "Seat 2: Ann ( $10 USD )",
            "Hero posts small blind [$0.05 USD].",
            "Ann posts big blind [$0.10 USD].",
            "** Dealing down cards **",
            "Dealt to Hero [  Ah Kh ]",
            "Hero raises [$0.25 USD]",
            "Ann calls [$0.20 USD]",
            "** Dealing Flop ** [ 2h, 7h, 9c ]",
            "Ann checks",
            "Hero checks",
            "** Dealing Turn ** [ 3s ]",
            "Ann checks",
            "Hero bets [$0.50 USD]",
            "Ann is all-In  [$9.70 USD]",
            "Hero calls [$9.20 USD]",
            "** Dealing River ** [ 5d ]",
            "Ann shows [ Qc, Qd ]a pair of Queens.",
            "Hero shows [ Ah, Kh ]high card Ace.",
            "Ann wins $19.50 USD from the main pot with a pair of Queens.");

        /// <summary>
        /// Amounts in euros with the sign after the number, and blinds posted under their own
        /// heading before the cards are dealt.
        /// </summary>
        private static string WinamaxCash() => Lines(
            "Winamax Poker - CashGame - HandId: #7001-12-1591012800 - Holdem no limit (0.05€/0.10€) - 2020/06/01 12:00:00 UTC",
            "Table: 'Nice 05' 6-max (real money) Seat #2 is the button",
            "Seat 1: Ann (10€)",
            "Seat 2: Bob (12.50€)",
            "Seat 3: Cid (9€)",
            "Seat 4: Hero (10€)",
            "*** ANTE/BLINDS ***",
            "Cid posts small blind 0.05€",
            "Hero posts big blind 0.10€",
            "Dealt to Hero [Ah Kd]",
            "*** PRE-FLOP *** ",
            "Ann raises 0.20€ to 0.30€",
            "Bob folds",
            "Cid folds",
            "Hero calls 0.20€",
            "*** FLOP *** [As 7d 2c]",
            "Hero checks",
            "Ann bets 0.40€",
            "Hero calls 0.40€",
            "*** TURN *** [As 7d 2c][9h]",
            "Hero checks",
            "Ann checks",
            "*** RIVER *** [As 7d 2c 9h][Kc]",
            "Hero bets 1€",
            "Ann calls 1€",
            "*** SHOW DOWN ***",
            "Hero shows [Ah Kd] (Two pairs : Aces and Kings)",
            "Ann shows [Qc Qs] (One pair : Aces)",
            "Hero collected 3.30€ from pot",
            "*** SUMMARY ***",
            "Total pot 3.45€ | Rake 0.15€",
            "Board: [As 7d 2c 9h Kc]",
            "Seat 4: Hero (big blind) showed [Ah Kd] and won 3.30€ with Two pairs : Aces and Kings");

        /// <summary>
        /// The header writes ante, small blind and big blind as 20/100/200, the win line's 760
        /// includes the returned 300, and the summary says "No rake".
        /// </summary>
        private static string WinamaxTournament() => Lines(
            "Winamax Poker - Tournament \"Sunday\" buyIn: 10€ + 1€ level: 3 - HandId: #90006-7-1591014600 - Holdem no limit (20/100/200) - 2020/06/01 12:30:00 UTC",
            "Table: 'Sunday(90006)#002' 9-max (real money) Seat #1 is the button",
            "Seat 1: Ann (5000)",
            "Seat 2: Bob (4000)",
            "Seat 3: Hero (6000)",
            "*** ANTE/BLINDS ***",
            "Ann posts ante 20",
            "Bob posts ante 20",
            "Hero posts ante 20",
            "Bob posts small blind 100",
            "Hero posts big blind 200",
            "Dealt to Hero [Qs Qh]",
            "*** PRE-FLOP *** ",
            "Ann folds",
            "Bob calls 100",
            "Hero checks",
            "*** FLOP *** [2c 7d Js]",
            "Bob checks",
            "Hero bets 300",
            "Bob folds",
            "Hero collected 760 from pot",
            "*** SUMMARY ***",
            "Total pot 760 | No rake",
            "Board: [2c 7d Js]");

        #endregion
    }
}
