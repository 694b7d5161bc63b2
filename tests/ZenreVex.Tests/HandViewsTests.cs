using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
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
    /// Hand views and lists, notes with hands and the players list, against a PostgreSQL database
    /// of the test's own where hands are read back.
    /// </summary>
    internal static class HandReading
    {
        /// <summary>
        /// Hand keeps the IRegHelper registered when it is first used and reads hands without one
        /// (those from the database) with it: one is registered before any test runs.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterRegHelper() => ZenreVex.Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
    }

    [Collection(nameof(ImportTests))]
    public class HandViewsTests
    {
        private static readonly NicknameRoom Ann = "Ann".ToNicknameRoom(Rooms.PokerStars);

        /// <summary>
        /// The last-hands dialog lists the player's stored hands newest first (with their ids, which
        /// the hand lists keep) and with the showdown switch only those where his cards were shown;
        /// the switch is kept for the next dialog. Hand lists read hands by id in one go.
        /// </summary>
        [Fact]
        public void LastHands_NewestFirst_ShowdownsOnlyNarrowsThem_AndHandListsReadHandsByTheirIds()
        {
            ServerConnection server = ConfigDbServer.I.ServerConnection;
            string databaseName = $"zenrevex_test_hands_{Guid.NewGuid():N}".Substring(0, 40);
            string configDirectory = Path.Combine(Path.GetTempPath(), "zv_notesicon_" + Guid.NewGuid().ToString("N"));
            IConnectionProvider previous = ConnectionProvider.IConnectionProvider;
            PsdCache previousCache = ZenreVex.Common.Workflow.Get<PsdCache>();
            string previousConfigDirectory = SingleFileObject<ConfigNotesIcon>.Directory;
            DatabaseService.CreateDatabase(server, databaseName);
            try
            {
                ConnectionProvider.IConnectionProvider = new Connection(server, databaseName);
                SingleFileObject<ConfigNotesIcon>.Directory = configDirectory;
                var cache = ZenreVex.Common.Workflow.RegisterInstance(new PsdCache());

                var hands = new[] { MakeHand(300000000001, 1, false), MakeHand(300000000002, 3, true), MakeHand(300000000003, 2, false) };
                PlayersStatisticsData psd = cache.GetItem(Ann);
                foreach (Hand hand in hands)
                {
                    Assert.True(ImportHelper.StoreHand(hand));
                    psd.Add(ReportHandData.FromHand(hand, hand.GetPlayer(Ann.Nickname), hand.IdInDatabase, new PlayersBaseStatsRepository()));
                }
                cache.FlushAllItems();

                var provider = new LastHandsProvider();
                List<Hand> last = provider.GetLastHands(Ann, 10).ToList();
                Assert.Equal(new long[] { 300000000002, 300000000003, 300000000001 }, last.Select(x => x.GameNumber));
                Assert.Equal(new[] { hands[1].IdInDatabase, hands[2].IdInDatabase, hands[0].IdInDatabase }, last.Select(x => x.IdInDatabase));
                Assert.Equal(2, provider.GetLastHands(Ann, 2).Count());
                Assert.Equal(new long[] { 300000000002 }, provider.GetLastHandsKnownCards(Ann, 10).Select(x => x.GameNumber));

                new LastHandsDialogViewModel { ShowdownsOnly = true };
                Assert.True(new ConfigNotesIcon().Load().ToShowOnlyWithShowdown);

                var ids = new[] { hands[0].IdInDatabase, hands[1].IdInDatabase, hands[0].IdInDatabase, 999999 };
                Assert.Equal(new long[] { 300000000002, 300000000001 }, ids.ToHandsFromDatabase(true, true).Select(x => x.GameNumber));
                Assert.Equal(new long[] { 300000000001, 300000000002, 300000000001 }, ids.ToHandsFromDatabase(false, false).Select(x => x.GameNumber));
            }
            finally
            {
                ConnectionProvider.IConnectionProvider = previous;
                ZenreVex.Common.Workflow.RegisterInstance(previousCache);
                SingleFileObject<ConfigNotesIcon>.Directory = previousConfigDirectory;
                PgDatabaseHelper.DropDatabase(server, databaseName);
                if (Directory.Exists(configDirectory))
                    Directory.Delete(configDirectory, true);
            }
        }

        /// <summary>
        /// A note holding a hand keeps the hand's history; read back from the player's notes file,
        /// it gives the same hand again.
        /// </summary>
        [Fact]
        public void PlayerNotes_ANoteWithAHandIsSavedAndReadBackWithItsHand()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zv_notes_" + Guid.NewGuid().ToString("N"));
            try
            {
                Hand hand = MakeHand(300000000002, 3, true);
                var provider = new PlayerNotesProvider(dir);
                PlayerNotes notes = provider.GetNotes(Ann);
                var data = new NoteBoxData { DocumentsXaml = "<FlowDocument />" };
                data.NotedHands.Add(new NotedHand { Hh = hand.HHString, OffsetIndex = 4 });
                notes.Notes.Add(new Note { NoteGroupName = "Showdowns", Data = data });
                provider.Save(notes, 0);

                Note read = new PlayerNotesProvider(dir).GetNotes(Ann).Notes.Single();
                Assert.Equal("Showdowns", read.NoteGroupName);
                Assert.Equal(4, read.Data.NotedHands.Single().OffsetIndex);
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

        private sealed class Connection : IConnectionProvider
        {
            public Connection(ServerConnection serverConnection, string databaseName)
            {
                ServerConnection = serverConnection;
                DatabaseName = databaseName;
            }

            public ServerConnection ServerConnection { get; }
            public string DatabaseName { get; }
        }

        /// <summary>
        /// Ann raises and Hero calls; with showdown both check down and show, otherwise Ann bets the
        /// flop and Hero folds.
        /// </summary>
        private static Hand MakeHand(long number, int day, bool showdown)
        {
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
            return Hand.FromHandHistoryOrThrow(string.Join("\r\n", lines), null, new RegHelper_EveryoneFish());
        }
    }
}
