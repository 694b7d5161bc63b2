using ZenreVex.Hud;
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
    }
}
