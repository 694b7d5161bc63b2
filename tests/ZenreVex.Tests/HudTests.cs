using System;
using System.Linq;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The HUD finds a table's window by the table name its title parser reads, so each title
    /// parser must give the name the room's hand reader puts in Hand.TableName (the hands in
    /// HandParsingTests: cash table "Alpha II" / "Aberdeen", tournament tables "90001 2",
    /// "90002 2", "Sunday, 2").
    /// </summary>
    public class HudTests
    {
        private static ClientServerCommon.TableTitleData Read(Rooms room, string title) =>
            TableTitleDataHelperFactory.GeTableTitleDataHelper(room).GetData(title);

        [Fact]
        public void PokerStarsTitles_GiveTheHandHistoryTableName()
        {
            var cash = Read(Rooms.PokerStars, "Alpha II - $0.05/$0.10 USD - No Limit Hold'em - Logged In as Hero");
            Assert.Equal(("Alpha II", false, false, 0.10), (cash.TableName, cash.IsTourney, cash.IsLimit, cash.BBAmount));

            var tourney = Read(Rooms.PokerStars, "$10.00+$1.00 NLHE [9 Players] - Blinds 100/200 Ante 20 - Tournament 90001 Table 2 - Logged In as Hero");
            Assert.Equal(("90001 2", true, false, 10.0), (tourney.TableName, tourney.IsTourney, tourney.IsLimit, tourney.BuyIn));
            Assert.Equal(200, tourney.BBAmount, 6);

            var omaha = Read(Rooms.PokerStars, "Beta - $0.25/$0.50 USD - Pot Limit Omaha - Logged In as Hero");
            Assert.Equal(("Beta", true, true, false), (omaha.TableName, omaha.IsOmaha, omaha.IsPotLimit, omaha.IsHoldem));
        }

        [Fact]
        public void PacificTitles_GiveTheHandHistoryTableName()
        {
            var cash = Read(Rooms.Pacific, "Aberdeen - $0.05/$0.10 No Limit Holdem - Logged in as Hero");
            Assert.Equal(("Aberdeen", false, 0.10), (cash.TableName, cash.IsTourney, cash.BBAmount));

            var tourney = Read(Rooms.Pacific, "Tournament #90002 $10 + $1 - Table #2 - Blinds 100/200 - No Limit Holdem");
            Assert.Equal(("90002 2", true, 10.0, 200.0), (tourney.TableName, tourney.IsTourney, tourney.BuyIn, tourney.BBAmount));
        }

        [Fact]
        public void IPokerTitles_GiveTheHandHistoryTableName()
        {
            var cash = Read(Rooms.IPoker, "Aberdeen - $0.05/$0.10 - NL Hold'em");
            Assert.Equal(("Aberdeen", false, false, 0.10), (cash.TableName, cash.IsTourney, cash.IsLimit, cash.BBAmount));

            var tourney = Read(Rooms.IPoker, "Sunday, 2 - 100/200 - NL Hold'em - Tournament 90004");
            Assert.Equal(("Sunday, 2", true), (tourney.TableName, tourney.IsTourney));

            var limit = Read(Rooms.IPoker, "Manchester - €0.10/€0.20 - FL Omaha");
            Assert.Equal((true, true, false), (limit.IsLimit, limit.IsOmaha, limit.IsHoldem));
        }


        private class Heroname : IHeronameProvider
        {
            public string GetHeroname() => "Hero";
        }

        /// <summary>
        /// Live messages of a side software (fields split by 0x1F, seats by 0x1E, a seat's data by
        /// 0x1D; positions 0 BB, 1 SB, 2 BTN, 3 CO) become the table's hand: seats, blinds and
        /// actions from the messages, table name and game from the window title, the hero from the
        /// room's hero name. A sequence may repeat the messages already read.
        /// </summary>
        [Fact]
        public void LiveMessages_BuildTheHandBeingPlayed()
        {
            long gameNumber = 700000000 + Environment.TickCount % 1000000;
            const string f = "\x1F", p = "\x1E", d = "\x1D";
            string start = string.Join(f, "StartHand", gameNumber, 4242, "0.05", "0.10", "0", "6",
                string.Join(p, $"0{d}Ann{d}10{d}3{d}1", $"1{d}Bob{d}12.5{d}2{d}1", $"2{d}Cid{d}9{d}1{d}1", $"3{d}Hero{d}10{d}0{d}1"));
            string raise = string.Join(f, "Action", gameNumber, "Ann", "4", "0.30");
            string fold = string.Join(f, "Action", gameNumber, "Bob", "1", "");

            var manager = new HandFromMessageManager(Rooms.PokerStars, SideSoftware.StarsHelper, new Heroname(),
                TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars), VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PokerStars));
            manager.GetWindowTitle = hwnd => "Alpha II - $0.05/$0.10 USD - No Limit Hold'em - Logged In as Hero";

            DynamicMessagesSequence Sequence(int index, params string[] messages) => new DynamicMessagesSequence
            {
                DynamicMessage = string.Join("\n", messages), GameNumber = gameNumber, IndexOnTable = index,
                Room = Rooms.PokerStars, SideSoftware = SideSoftware.StarsHelper, TableHwnd = new IntPtr(4242)
            };

            var initial = manager.GetHand(Sequence(1, start)).Process(new ZenreVex.DataView.RegHelper_EveryoneFish());
            Assert.True(initial.IsInInitialState);
            Assert.Equal(("Alpha II", "Hero", Positions.BB, 0.10), (initial.TableName, initial.Heroname, initial.HeroPosition, initial.BBAmount));

            var hand = manager.GetHand(Sequence(2, start, raise, fold)).Process(new ZenreVex.DataView.RegHelper_EveryoneFish());
            Assert.False(hand.IsInInitialState);
            Assert.True(hand.IsDynamic);
            Assert.Equal(new[] { ("Ann", ActionTypes.Raise), ("Bob", ActionTypes.Fold) },
                hand.GetAllActions().Select(a => (a.Nickname, a.Type)));
        }
    }
}
