using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Manual import of a folder into a PostgreSQL database of the test's own (ConfigDbServer's
    /// server), dropped after. Not run in parallel: the database connection is static.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class ImportTests
    {
        [Fact]
        public void ImportFolder_StoresItsHandsAndMarksTheFile_ASecondImportSkipsIt()
        {
            ServerConnection server = ConfigDbServer.I.ServerConnection;
            string databaseName = $"zenrevex_test_import_{Guid.NewGuid():N}".Substring(0, 40);
            string directory = Path.Combine(Path.GetTempPath(), "zenrevex_import_" + Guid.NewGuid().ToString("N"));
            IConnectionProvider previous = ConnectionProvider.IConnectionProvider;
            Directory.CreateDirectory(directory);
            DatabaseService.CreateDatabase(server, databaseName);
            try
            {
                ConnectionProvider.IConnectionProvider = new Connection(server, databaseName);
                ZenreVex.Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
                string file = Path.Combine(directory, "HH20200601 Alpha II.txt");
                File.WriteAllText(file, CashHand(200000000001, "Ann") + "\r\n\r\n\r\n" + CashHand(200000000002, "Dan") + "\r\n\r\n");
                File.WriteAllText(Path.Combine(directory, "notes.log"), CashHand(200000000003, "Eve"));

                var files = HandsFromFilesProvider.GetHhFiles(directory).ToList();
                Assert.Equal(new[] { file }, files);

                var observer = new LightImportObserver(files.Count);
                ImportHelper.ImportLightFromFiles(files, CancellationToken.None, observer, DateTime.MinValue);

                Assert.Equal(2, observer.HandsProcessedCount);
                Assert.True(observer.IsCompleted);
                Assert.Equal(new long[] { 200000000001, 200000000002 },
                    "SELECT gamenumber FROM handhistory ORDER BY gamenumber".ExecuteQuery(dr => dr.GetInt64(0)));
                Assert.True(ImportedFilesService.IsFileImported(file));

                var second = new LightImportObserver(files.Count);
                ImportHelper.ImportLightFromFiles(files, CancellationToken.None, second, DateTime.MinValue);
                Assert.Equal(0, second.HandsProcessedCount + second.DuplicatesCount);
                Assert.Equal(2L, Convert.ToInt64("SELECT count(*) FROM handhistory".ExecuteScalar()));
            }
            finally
            {
                ConnectionProvider.IConnectionProvider = previous;
                PgDatabaseHelper.DropDatabase(server, databaseName);
                Directory.Delete(directory, true);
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

        private static string CashHand(long number, string villain) => string.Join("\r\n",
            $"PokerStars Hand #{number}: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 07:00:00 ET",
            "Table 'Alpha II' 6-max Seat #2 is the button",
            $"Seat 1: {villain} ($10 in chips)",
            "Seat 2: Bob ($12.50 in chips)",
            "Seat 3: Cid ($9 in chips)",
            "Seat 4: Hero ($10 in chips)",
            "Cid: posts small blind $0.05",
            "Hero: posts big blind $0.10",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Ah Kd]",
            $"{villain}: raises $0.20 to $0.30",
            "Bob: folds ",
            "Cid: folds ",
            "Hero: calls $0.20",
            "*** FLOP *** [As 7d 2c]",
            "Hero: checks ",
            $"{villain}: bets $0.40",
            "Hero: folds ",
            $"Uncalled bet ($0.40) returned to {villain}",
            $"{villain} collected $0.65 from pot",
            "*** SUMMARY ***",
            "Total pot $0.65 | Rake $0",
            "Board [As 7d 2c]",
            $"Seat 1: {villain} collected ($0.65)",
            "Seat 4: Hero (big blind) folded on the Flop");
    }

    [CollectionDefinition(nameof(ImportTests), DisableParallelization = true)]
    public class ImportTestsCollection
    {
    }
}
