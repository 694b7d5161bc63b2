/*
 * Integration tests for the last-hands provider, hand lists by id, the players list tabs and notes
 * holding hands, all run against a PostgreSQL database made for each test. TestDatabase creates
 * that database and installs itself as the connection provider. It also registers a fresh PsdCache
 * and puts both back on Dispose. The tests store hands built by MakeHand, add them to cache items
 * and flush the cache before anything reads them back. Static and registered state changed by a
 * test (config directory, Workflow instances) is saved first and restored in finally blocks. Being
 * in the ImportTests collection keeps xUnit from running these tests in parallel with that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using Workflow = ZenreVex.Common.Workflow;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The ModuleInitializer attribute makes the runtime call RegisterRegHelper once when the test
    /// assembly loads, before any test class is touched.
    /// </summary>
    internal static class HandReading
    {
        /// <summary>
        /// Hand keeps the IRegHelper registered when it is first used and reads hands without one
        /// (those from the database) with it: one is registered before any test runs.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterRegHelper() => Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
    }

    /// <summary>
    /// Hand views and lists, notes with hands and the players list, against a PostgreSQL database
    /// of the test's own where hands are read back.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class HandViewsTests
    {
        /// <summary>
        /// MakeHand seats Ann in seat 1 of every hand, so she is the player the tests look up and
        /// filter on.
        /// </summary>
        private static readonly NicknameRoom Ann = "Ann".ToNicknameRoom(Rooms.PokerStars);

        /// <summary>
        /// The last-hands dialog lists the player's stored hands newest first (with their ids, which
        /// the hand lists keep) and with the showdown switch only those where his cards were shown;
        /// the switch is kept for the next dialog. Hand lists read hands by id in one go.
        /// </summary>
        [Fact]
        public void LastHands_NewestFirst_ShowdownsOnlyNarrowsThem_AndHandListsReadHandsByTheirIds()
        {
            // A fresh "N"-format Guid (32 hex digits) gives each run its own directory, so
            // leftovers from an earlier run cannot be read back.
            string configDirectory = Path.Combine(Path.GetTempPath(), "zv_notesicon_" + Guid.NewGuid().ToString("N"));
            // The directory is static and shared by every ConfigNotesIcon, so it is saved here and
            // put back in finally.
            string previousConfigDirectory = SingleFileObject<ConfigNotesIcon>.Directory;
            using (var database = new TestDatabase())
            {
                try
                {
                    SingleFileObject<ConfigNotesIcon>.Directory = configDirectory;
                    // Game numbers and days are deliberately out of step: number 1 is day 1,
                    // number 2 is day 3 with a showdown, number 3 is day 2.
                    var hands = new[] { MakeHand(300000000001, 1, false), MakeHand(300000000002, 3, true), MakeHand(300000000003, 2, false) };
                    PlayersStatisticsData psd = database.Cache.GetItem(Ann);
                    foreach (Hand hand in hands)
                    {
                        // IdInDatabase is read only after the hand is stored, and the later
                        // asserts expect the provider to hand back these same ids.
                        Assert.True(ImportHelper.StoreHand(hand));
                        // Besides being stored, each hand is added to Ann's statistics item
                        // together with the id it was stored under.
                        psd.Add(ReportHandData.FromHand(hand, hand.GetPlayer(Ann.Nickname), hand.IdInDatabase, new PlayersBaseStatsRepository()));
                    }
                    database.Cache.FlushAllItems();

                    var provider = new LastHandsProvider();
                    List<Hand> last = provider.GetLastHands(Ann, 10).ToList();
                    // Newest first follows the days (3, 2, 1), giving 300000000002, 300000000003,
                    // 300000000001, which is not game-number order.
                    Assert.Equal(new long[] { 300000000002, 300000000003, 300000000001 }, last.Select(x => x.GameNumber));
                    Assert.Equal(new[] { hands[1].IdInDatabase, hands[2].IdInDatabase, hands[0].IdInDatabase }, last.Select(x => x.IdInDatabase));
                    // A limit of 2 cuts the three stored hands down to two.
                    Assert.Equal(2, provider.GetLastHands(Ann, 2).Count());
                    // Ann's Qc Qd are shown only in the showdown hand. In the other two she wins
                    // uncontested and her cards stay unknown.
                    Assert.Equal(new long[] { 300000000002 }, provider.GetLastHandsKnownCards(Ann, 10).Select(x => x.GameNumber));

                    // The instance is discarded. Only the setter matters, and the next line checks
                    // its effect on the saved config.
                    new LastHandsDialogViewModel { ShowdownsOnly = true };
                    // A new ConfigNotesIcon loaded from the temp directory proves the switch was
                    // written out, not just held in memory.
                    Assert.True(new ConfigNotesIcon().Load().ToShowOnlyWithShowdown);

                    // The ids repeat hands[0] and end with 999999, which no stored hand has.
                    var ids = new[] { hands[0].IdInDatabase, hands[1].IdInDatabase, hands[0].IdInDatabase, 999999 };
                    // With both flags true, the repeated id yields one hand and the order differs
                    // from the input (hands[1] before hands[0]). The unknown id yields nothing.
                    Assert.Equal(new long[] { 300000000002, 300000000001 }, ids.ToHandsFromDatabase(true, true).Select(x => x.GameNumber));
                    // With both flags false, the known ids come back in input order with the
                    // repeat kept. 999999 again yields nothing.
                    Assert.Equal(new long[] { 300000000001, 300000000002, 300000000001 }, ids.ToHandsFromDatabase(false, false).Select(x => x.GameNumber));
                }
                finally
                {
                    // The directory is restored before the temp files are deleted, so no later
                    // test writes into a folder that is gone.
                    SingleFileObject<ConfigNotesIcon>.Directory = previousConfigDirectory;
                    if (Directory.Exists(configDirectory))
                        Directory.Delete(configDirectory, true);
                }
            }
        }

        /// <summary>
        /// The players list reads the players' winnings, base stats and notes; the cash tab keeps
        /// the players within all its limits, the tournaments tab those within its own.
        /// </summary>
        [Fact]
        public void PlayersList_EachTabKeepsThePlayersWithinItsLimits()
        {
            // A unique notes directory keeps the empty note added below out of any other run's
            // files.
            string notesDirectory = Path.Combine(Path.GetTempPath(), "zv_listnotes_" + Guid.NewGuid().ToString("N"));
            // The three registered instances are replaced with fresh ones below, so the originals
            // are kept here and re-registered in finally.
            var previous = (Workflow.Get<PlayersRepository>(), Workflow.Get<PlayersBaseStatsRepository>(), Workflow.Get<PlayerNotesProvider>());
            // The using statement wraps the whole try/finally, so the registrations are restored
            // before the database is dropped.
            using (var database = new TestDatabase())
            try
            {
                PlayersStatisticsData Psd(string nickname) => database.Cache.GetItem(nickname.ToNicknameRoom(Rooms.PokerStars));
                // Cash data: Ann has 100 hands and +50, Bob has 500 hands and -20. Cid and Dan
                // have no cash hands.
                Psd("Ann").IncrementCashWinData(new PlayerStatisticsWinData { HandsCount = 100, NetWon = 50 });
                Psd("Bob").IncrementCashWinData(new PlayerStatisticsWinData { HandsCount = 500, NetWon = -20 });
                Psd("Cid").WinnningsSummary.TournamentsWinData.HandsCount = 40;
                // Cid and Dan each finish one tournament with different first arguments. Only
                // Cid's lands inside the ROI range starting at 0 used by the last assert.
                Psd("Cid").WinnningsSummary.TournamentsWinData.OnFinishedTournament(30, 10);
                Psd("Dan").WinnningsSummary.TournamentsWinData.HandsCount = 60;
                Psd("Dan").WinnningsSummary.TournamentsWinData.OnFinishedTournament(0, 10);
                // The INSERT that follows gives Ann 30 VPIP cases of 100 opportunities and Bob 15
                // of 100, for the VPIP filter below.
                database.Cache.FlushAllItems();
                "INSERT INTO players (room_id, nickname, vpip_cases, vpip_opps, hands) VALUES (@room, 'Ann', 30, 100, 100), (@room, 'Bob', 15, 100, 500)"
                    .ExecuteNonQuery(new Npgsql.NpgsqlParameter("room", (int)Rooms.PokerStars));

                // Fresh repositories are registered and loaded before the view model is created,
                // so it sees this database's players.
                var players = Workflow.RegisterInstance(new PlayersRepository());
                players.Reload();
                // The wait keeps Load from running before the base stats are in.
                Workflow.RegisterInstance(new PlayersBaseStatsRepository()).WaitLoadingPlayers();
                var notes = Workflow.RegisterInstance(new PlayerNotesProvider(notesDirectory));
                // Only Bob gets a note, even an empty one, so he alone should report HasNotes.
                notes.GetNotes("Bob".ToNicknameRoom(Rooms.PokerStars)).Notes.Add(new Note());

                var list = new PlayersListViewModel();
                list.Load();
                string[] Names(IEnumerable<PlayerInListViewModel> x) => x.Select(p => p.Nickname).OrderBy(n => n).ToArray();
                // With the default filter, Cid and Dan are in the cash tab too, although they have
                // no cash hands.
                Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan" }, Names(list.CashPlayers));
                Assert.Equal(new[] { "Bob" }, Names(list.CashPlayers.Where(x => x.HasNotes)));

                // At least 200 hands keeps Bob (500) and drops Ann (100).
                list.CashFilter = new PlayersCashFilter { HandsRange = new Range(200, double.PositiveInfinity) };
                Assert.Equal(new[] { "Bob" }, Names(list.CashPlayers));
                // Won from 0 drops Bob at -20. VPIP 20 to 100 keeps Ann at 30 of 100 (Bob would
                // have 15).
                list.CashFilter = new PlayersCashFilter { WonRange = new Range(0, double.PositiveInfinity), VpipRange = new Range(20, 100) };
                Assert.Equal(new[] { "Ann" }, Names(list.CashPlayers));

                // At least one tournament hand keeps Cid (40) and Dan (60). Ann and Bob have none.
                list.TournamentsFilter = new PlayersTournametnsFilter { HandsRange = new Range(1, double.PositiveInfinity) };
                Assert.Equal(new[] { "Cid", "Dan" }, Names(list.TournamentPlayers));
                // Both have exactly one tournament, so the ROI bound alone removes Dan.
                list.TournamentsFilter = new PlayersTournametnsFilter { RoiRange = new Range(0, double.PositiveInfinity), TournamentsCountRange = new Range(1, 1) };
                Assert.Equal(new[] { "Cid" }, Names(list.TournamentPlayers));
            }
            finally
            {
                Workflow.RegisterInstance(previous.Item1);
                Workflow.RegisterInstance(previous.Item2);
                Workflow.RegisterInstance(previous.Item3);
                if (Directory.Exists(notesDirectory))
                    Directory.Delete(notesDirectory, true);
            }
        }

        /// <summary>
        /// A note holding a hand keeps the hand's history; read back from the player's notes file,
        /// it gives the same hand again.
        /// </summary>
        [Fact]
        public void PlayerNotes_ANoteWithAHandIsSavedAndReadBackWithItsHand()
        {
            // Each run saves the notes file into its own directory, deleted in finally.
            string dir = Path.Combine(Path.GetTempPath(), "zv_notes_" + Guid.NewGuid().ToString("N"));
            try
            {
                Hand hand = MakeHand(300000000002, 3, true);
                var provider = new PlayerNotesProvider(dir);
                PlayerNotes notes = provider.GetNotes(Ann);
                var data = new NoteBoxData { DocumentsXaml = "<FlowDocument />" };
                // Hh holds the whole hand history text. OffsetIndex 4 is checked unchanged after
                // reading back.
                data.NotedHands.Add(new NotedHand { Hh = hand.HHString, OffsetIndex = 4 });
                notes.Notes.Add(new Note { NoteGroupName = "Showdowns", Data = data });
                provider.Save(notes, 0);

                // A second provider on the same directory makes the note come from the saved file
                // rather than the first instance.
                Note read = new PlayerNotesProvider(dir).GetNotes(Ann).Notes.Single();
                Assert.Equal("Showdowns", read.NoteGroupName);
                Assert.Equal(4, read.Data.NotedHands.Single().OffsetIndex);
                // The stored history is parsed again. Its number and Ann's shown cards prove the
                // full showdown hand survived.
                Hand readHand = Hand.FromHandHistory(new System.Text.StringBuilder(read.Data.NotedHands.Single().Hh));
                Assert.Equal(300000000002, readHand.GameNumber);
                Assert.True(readHand.GetPlayer(Ann.Nickname).IsCardsKnown);
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A new database of the program's type as the main database, with a statistics cache of
        /// its own registered; dropped on Dispose.
        /// </summary>
        private sealed class TestDatabase : IConnectionProvider, IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the program's provider and
            /// cache are captured before they are replaced.
            /// </summary>
            private readonly IConnectionProvider previous = ConnectionProvider.IConnectionProvider;
            private readonly PsdCache previousCache = Workflow.Get<PsdCache>();

            public TestDatabase()
            {
                ServerConnection = ConfigDbServer.I.ServerConnection;
                // The 20-character prefix plus 32 Guid digits makes 52 characters. Cutting to 40
                // keeps 20 hex digits of the Guid.
                DatabaseName = $"zenrevex_test_hands_{Guid.NewGuid():N}".Substring(0, 40);
                DatabaseService.CreateDatabase(ServerConnection, DatabaseName);
                // From here on, connections resolved through ConnectionProvider use this object's
                // ServerConnection and DatabaseName, so they reach the new database.
                ConnectionProvider.IConnectionProvider = this;
                // A fresh cache keeps this database's statistics apart from the program's
                // registered cache.
                Cache = Workflow.RegisterInstance(new PsdCache());
            }

            public PsdCache Cache { get; }
            public ServerConnection ServerConnection { get; }
            public string DatabaseName { get; }

            public void Dispose()
            {
                // The previous provider and cache are put back before the test database is
                // dropped.
                ConnectionProvider.IConnectionProvider = previous;
                Workflow.RegisterInstance(previousCache);
                PgDatabaseHelper.DropDatabase(ServerConnection, DatabaseName);
            }
        }

        /// <summary>
        /// Ann raises and Hero calls; with showdown both check down and show, otherwise Ann bets the
        /// flop and Hero folds.
        /// </summary>
        private static Hand MakeHand(long number, int day, bool showdown)
        {
            // day is placed after a literal 0 in the date field, so only 1 to 9 give a valid
            // history.
            var lines = new List<string>
            {
                $"PokerStars Hand #{number}: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/0{day} 07:00:00 ET",
                "Table 'Alpha II' 6-max Seat #2 is the button",
                "Seat 1: Ann ($10 in chips)", "Seat 2: Bob ($12.50 in chips)", "Seat 3: Cid ($9 in chips)", "Seat 4: Hero ($10 in chips)",
                "Cid: posts small blind $0.05", "Hero: posts big blind $0.10",
                "*** HOLE CARDS ***", "Dealt to Hero [Ah Kd]",
                "Ann: raises $0.20 to $0.30", "Bob: folds ", "Cid: folds ", "Hero: calls $0.20",
                "*** FLOP *** [As 7d 2c]", "Hero: checks ",
            };
            // With showdown, both check to the river and show: Hero wins with Aces over Ann's
            // Queens. Otherwise Ann bets the flop, Hero folds and her cards stay hidden.
            if (showdown)
                lines.AddRange(new[]
                {
                    "Ann: checks ", "*** TURN *** [As 7d 2c] [3h]", "Hero: checks ", "Ann: checks ",
                    "*** RIVER *** [As 7d 2c 3h] [9s]", "Hero: checks ", "Ann: checks ",
                    "*** SHOW DOWN ***", "Hero: shows [Ah Kd] (a pair of Aces)", "Ann: shows [Qc Qd] (a pair of Queens)",
                    "Hero collected $0.65 from pot", "*** SUMMARY ***", "Total pot $0.65 | Rake $0", "Board [As 7d 2c 3h 9s]",
                    "Seat 1: Ann showed [Qc Qd] and lost with a pair of Queens",
                    "Seat 4: Hero (big blind) showed [Ah Kd] and won ($0.65) with a pair of Aces",
                });
            else
                lines.AddRange(new[]
                {
                    "Ann: bets $0.40", "Hero: folds ", "Uncalled bet ($0.40) returned to Ann", "Ann collected $0.65 from pot",
                    "*** SUMMARY ***", "Total pot $0.65 | Rake $0", "Board [As 7d 2c]",
                    "Seat 1: Ann collected ($0.65)", "Seat 4: Hero (big blind) folded on the Flop",
                });
            // Lines are joined with CRLF and parsed with a RegHelper_EveryoneFish passed in
            // directly; a malformed history throws rather than returning null.
            return Hand.FromHandHistoryOrThrow(string.Join("\r\n", lines), null, new RegHelper_EveryoneFish());
        }
    }
}
