/*
 * Runs the database layer of ZenreVex against a live PostgreSQL server, each test in a database of
 * its own that it creates and drops. TestDatabase builds such a database and installs itself as
 * ConnectionProvider.IConnectionProvider, which the static services, repositories and string query
 * extensions then use. RunStartPathAsync instead points ConfigDbServer.I at the database and
 * installs the config as the provider. Both helpers change process-wide state (the provider,
 * ConfigDbServer.I, DatabaseLoader.RetryDelay), so each test sets what it needs before use, and
 * the loader test restores what it changed. This relies on xUnit not running tests of one class in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Against the PostgreSQL server that ConfigDbServer's defaults name (.ci/postgres.sh makes it
    /// ready). Each test works in a database of its own and drops it.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Read from the singleton on every use rather than cached, so it reflects whatever
        /// ConfigDbServer holds at that moment.
        /// </summary>
        private static ServerConnection Server => ConfigDbServer.I.ServerConnection;

        /// <summary>
        /// "zenrevex_test_" (14 chars), the test name, "_" and 32 hex digits, cut to 50 characters.
        /// For "start" that is 52 characters, so 30 hex digits survive. The test name needs at
        /// least 3 characters: with "psd" the string is exactly 50, and anything shorter makes
        /// Substring throw.
        /// </summary>
        private static string NewDatabaseName(string test) => $"zenrevex_test_{test}_{Guid.NewGuid():N}".Substring(0, 50);

        /// <summary>
        /// Records statuses under a lock because loader callbacks can arrive on other threads while
        /// a test polls. Statuses hands out a copy, so WaitUntil can read it while entries are
        /// still being added.
        /// </summary>
        private class StatusObserver : ILoadStatusObserver
        {
            private readonly List<string> statuses = new List<string>();
            public List<string> Statuses { get { lock (statuses) return statuses.ToList(); } }
            public void OnStatusChanged(string status) { lock (statuses) statuses.Add(status); }
            /// <summary>
            /// Lost and reconnected go into the same list as the status texts, so a test can assert
            /// their order among them.
            /// </summary>
            public void OnConnectionLost() => OnStatusChanged("lost");
            public void OnReconnected() => OnStatusChanged("reconnected");
        }

        /// <summary>
        /// The database steps of Loader.LoadAsync (the rest of it needs WPF and the vendor's server),
        /// run on ConfigDbServer with the given database name.
        /// </summary>
        private static async Task<StatusObserver> RunStartPathAsync(string databaseName)
        {
            var observer = new StatusObserver();
            ConfigDbServer config = ConfigDbServer.I;
            // Sets the name on the shared singleton; it stays set for later tests until one of
            // them overwrites it.
            config.DatabaseName = databaseName;

            await DatabaseLoader.LoadAsync(observer);
            // The existence and built checks apply only to the bundled server; with a custom
            // server the database is used as it is.
            if (!config.IsUsingCustomServer)
            {
                // A database that exists but is not built is dropped, so that
                // CreateDatabaseIfNotExists makes it again from scratch instead of keeping it.
                if (PgDatabaseHelper.DatabaseExists(config.DatabaseName, config.ServerConnection)
                    && !DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName))
                {
                    PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);
                }
                await DatabaseLoader.CreateDatabaseIfNotExists(config.DatabaseName, config.ServerConnection, observer);
            }
            // Must come before UpdateDatabase, and before any TableExists or IsDatabaseEmpty call,
            // since those take no connection and go through this provider.
            ConnectionProvider.IConnectionProvider = config;
            DatabaseService.UpdateDatabase();
            return observer;
        }

        /// <summary>
        /// A built database of the test's own, the main database while it lives.
        /// </summary>
        private sealed class TestDatabase : IConnectionProvider, IDisposable
        {
            public TestDatabase(string test)
            {
                DatabaseName = NewDatabaseName(test);
                // DatabaseService.CreateDatabase gives a built database.
                // PgDatabaseHelper.CreateDatabase, used in other tests, gives a plain one that
                // IsBuilt rejects.
                DatabaseService.CreateDatabase(ServerConnection, DatabaseName);
                ConnectionProvider.IConnectionProvider = this;
            }

            public ServerConnection ServerConnection => Server;
            public string DatabaseName { get; }

            /// <summary>
            /// Drops the database only. The provider still names it until the next test installs
            /// its own.
            /// </summary>
            public void Dispose() => PgDatabaseHelper.DropDatabase(ServerConnection, DatabaseName);
        }

        [Fact]
        public async Task StartPath_OnAFreshServer_CreatesTheDatabaseWithItsSchema()
        {
            string name = NewDatabaseName("start");
            try
            {
                StatusObserver observer = await RunStartPathAsync(name);

                Assert.True(DatabaseService.IsBuilt(Server, name));
                // This status shows that the creation step actually ran, not just that the
                // database exists.
                Assert.Contains("Creating database...", observer.Statuses);
                Assert.True(PgDatabaseHelper.TableExists("reports"));
                Assert.True(DatabaseService.IsDatabaseEmpty());

                // A second start finds it built and keeps it.
                observer = await RunStartPathAsync(name);
                Assert.DoesNotContain("Creating database...", observer.Statuses);
                Assert.True(DatabaseService.IsBuilt(Server, name));
            }
            finally
            {
                // In a finally block, so the database is dropped even when an assertion fails.
                PgDatabaseHelper.DropDatabase(Server, name);
            }
        }

        [Fact]
        public async Task StartPath_DropsAHalfBuiltDatabaseAndCreatesItAgain()
        {
            string name = NewDatabaseName("halfbuilt");
            try
            {
                PgDatabaseHelper.CreateDatabase(Server, name);
                // Having a handhistory table alone does not make a database count as built, as the
                // next assertion shows.
                using (NpgsqlConnection conn = Server.Open(name))
                    conn.ExecuteNonQuery("CREATE TABLE handhistory (hh_id integer); CREATE TABLE leftover (id integer)");
                Assert.False(DatabaseService.IsBuilt(Server, name));

                await RunStartPathAsync(name);

                Assert.True(DatabaseService.IsBuilt(Server, name));
                // The leftover table being gone proves the database was dropped and created again,
                // not completed in place.
                Assert.False(PgDatabaseHelper.TableExists("leftover"));
            }
            finally
            {
                PgDatabaseHelper.DropDatabase(Server, name);
            }
        }

        [Fact]
        public void DatabaseValues_CountBuiltHandsAndKeepTheConsistencyFlags()
        {
            using (new TestDatabase("values"))
            {
                Assert.Equal(0, DatabaseService.GetBuiltHandsCount());
                DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 120);
                DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 30);
                // Increments add up rather than overwrite: 120 + 30 = 150.
                Assert.Equal(150, DatabaseService.GetBuiltHandsCount());

                // A freshly built database starts consistent. The flag written as false is read
                // back from the database.
                Assert.True(DatabaseService.IsHandHistoryConstistent);
                DatabaseService.IsHandHistoryConstistent = false;
                Assert.False(DatabaseService.IsHandHistoryConstistent);
                // Clearing one flag leaves the other one as it was.
                Assert.True(DatabaseService.IsPlayersPdiConsistent);
            }
        }

        [Fact]
        public void ImportedFilesService_MarksAFileImportedUntilItChanges()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "PokerStars Hand #1: it's a hand");
                using (new TestDatabase("imported"))
                {
                    Assert.False(ImportedFilesService.IsFileImported(file));

                    ImportedFilesService.MarkFileAsImported(file);
                    Assert.True(ImportedFilesService.IsFileImported(file));

                    // After the file grows it no longer counts as imported, so the mark depends on
                    // the file's state, not only on its path.
                    File.AppendAllText(file, "\nPokerStars Hand #2");
                    Assert.False(ImportedFilesService.IsFileImported(file));
                    ImportedFilesService.MarkFileAsImported(file);
                    Assert.True(ImportedFilesService.IsFileImported(file));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void HandsSet_QuerySelectsTheSetsHands()
        {
            using (new TestDatabase("handsset"))
            {
                var ids = new List<int>();
                for (int i = 1; i <= 3; i++)
                {
                    // Rooms 1 to 3, game numbers 1001 to 1003 and texts "hand 1" to "hand 3". The
                    // (int) cast unboxes the returned hh_id, so it must come back as an int.
                    ids.Add((int)"INSERT INTO handhistory (room_id, gamenumber, date_played, hh) VALUES (@room, @gn, now(), @hh) RETURNING hh_id"
                        .ExecuteScalar(new NpgsqlParameter("room", i), new NpgsqlParameter("gn", 1000L + i), new NpgsqlParameter("hh", "hand " + i)));
                }
                var set = new HandsSet { HandsIds = new List<int> { ids[0], ids[2] } };

                // Reads columns 0 to 2 as id, room and text, which assumes GetHandsQuery selects
                // them in that order.
                var rows = set.GetHandsQuery().ExecuteQuery(dr => (Id: dr.GetInt32(0), Room: dr.GetInt32(1), Hh: dr.GetString(2)));

                // Sorted because the query's row order is not part of the check. Only the first
                // and third hands may appear; the middle one must not.
                Assert.Equal(new[] { (ids[0], 1, "hand 1"), (ids[2], 3, "hand 3") }, rows.OrderBy(x => x.Id));
            }
        }

        [Fact]
        public void ServerConnectionViewModel_TryConnect_OpensWithTheRightPasswordOnly()
        {
            // Each view model gets a copy, so nothing it changes, such as the wrong password
            // below, reaches the shared connection that other tests use.
            Assert.True(new ServerConnectionViewModel(Copy(Server)).TryConnect());

            var wrong = new ServerConnectionViewModel(Copy(Server)) { Password = "not the password" };
            // A wrong password surfaces as a PostgresException or a subtype, not as a false
            // result.
            Assert.ThrowsAny<PostgresException>(() => wrong.TryConnect());
        }

        /// <summary>
        /// The dialog lists what DatabaseTypesHelper accepts (its LoadDatabases itself ends in WPF's
        /// CommandManager, which cannot load here), and OK creates a new database but refuses the
        /// name of a database of another kind.
        /// </summary>
        [Fact]
        public async Task DatabaseDialog_ListsDatabasesOfTheAskedTypeAndCreatesOne()
        {
            string own = NewDatabaseName("dialog_own");
            string other = NewDatabaseName("dialog_other");
            string created = NewDatabaseName("dialog_new");
            try
            {
                DatabaseService.CreateDatabase(Server, own);
                PgDatabaseHelper.CreateDatabase(Server, other);

                // Repeats the filter that the dialog's database list uses: the built database
                // passes, the plain one does not.
                List<string> listed = PgDatabaseHelper.GetAllDatabases(Server)
                    .Where(x => DatabaseTypesHelper.VerifyAnyOfType(Server, x, DatabaseTypes.TELVAREL3)).ToList();
                Assert.Contains(own, listed);
                Assert.DoesNotContain(other, listed);

                var vm = new DatabaseDialogViewModel(null, created, DatabaseTypes.TELVAREL3, true, false, null);
                vm.ServerConnection.SetModel(Copy(Server));
                // Collects which of the dialog's two events fires first. TrySetResult lets any
                // later event pass without throwing.
                var result = new TaskCompletionSource<bool>();
                vm.DialogSuccess += () => result.TrySetResult(true);
                vm.DialogCanceled += () => result.TrySetResult(false);

                vm.DatabaseName = other;
                vm.OkCommand.Execute(null);
                // OkCommand finishes asynchronously, so the test polls for the error message
                // instead of reading it straight away.
                await WaitUntil(() => vm.ErrorMessage != null);
                Assert.Contains("already exists", vm.ErrorMessage);
                // A refused name fires neither DialogSuccess nor DialogCanceled.
                Assert.False(result.Task.IsCompleted);

                vm.DatabaseName = created;
                vm.OkCommand.Execute(null);
                // True means DialogSuccess fired. WaitAsync throws TimeoutException if nothing
                // comes within 30 seconds.
                Assert.True(await result.Task.WaitAsync(TimeSpan.FromSeconds(30)));
                Assert.True(DatabaseService.IsBuilt(Server, created));
                Assert.Equal(created, vm.DialogResult.DatabaseName);
            }
            finally
            {
                foreach (string name in new[] { own, other, created })
                    PgDatabaseHelper.DropDatabase(Server, name);
            }
        }

        /// <summary>
        /// Start-up waits for a custom server that does not answer (telling the observer) and goes
        /// on once it does; with nothing answering on the own server's address it starts that
        /// server from its data directory (set up afresh when empty). Shutdown stops it.
        /// </summary>
        [Fact]
        public async Task DatabaseLoader_WaitsForACustomServerAndStartsTheOwnOne()
        {
            ConfigDbServer config = ConfigDbServer.I;
            // The singleton and RetryDelay are static, so their values are saved here and restored
            // in finally for the other tests.
            string savedDataDirectory = config.DataDirectory;
            int savedPort = config.BundledServerConnection.Port;
            TimeSpan savedDelay = DatabaseLoader.RetryDelay;
            // A "data" folder inside a unique temp folder, so the finally block can delete the
            // whole parent.
            string dataDirectory = Path.Combine(Path.GetTempPath(), "zenrevex_test_pgdata_" + Guid.NewGuid().ToString("N"), "data");
            int port = FreePort();
            try
            {
                // A short retry delay makes the wait loop come round quickly once the server
                // appears.
                DatabaseLoader.RetryDelay = TimeSpan.FromMilliseconds(100);
                config.CustomServerConnection = Copy(config.BundledServerConnection);
                // A copy of the bundled connection with its port moved to one where nothing
                // listens yet.
                config.CustomServerConnection.Port = port;
                config.IsUsingCustomServer = true;
                var observer = new StatusObserver();

                // Not awaited: loading has to block until a server answers on that port.
                Task loading = DatabaseLoader.LoadAsync(observer);
                await WaitUntil(() => observer.Statuses.Contains("lost"));
                Assert.False(loading.IsCompleted);
                // Starts a server from the new, empty data directory on the port the custom
                // connection names.
                PgBundledServerHelper.StartServer(dataDirectory, port, null);
                await loading.WaitAsync(TimeSpan.FromSeconds(30));
                // Exactly one "lost" followed by one "reconnected", with no other status in
                // between or after.
                Assert.Equal(new[] { "lost", "reconnected" }, observer.Statuses);

                PgBundledServerHelper.StopServer(dataDirectory, null);
                Assert.False(PgBundledServerHelper.IsServerActive(dataDirectory, null));
                config.IsUsingCustomServer = false;
                config.DataDirectory = dataDirectory;
                config.BundledServerConnection.Port = port;
                observer = new StatusObserver();

                await DatabaseLoader.LoadAsync(observer);

                // Only the start-up status appears; none of the retry statuses from the custom
                // case.
                Assert.Equal(new[] { "Starting database server..." }, observer.Statuses);
                Assert.True(PgBundledServerHelper.IsServerActive(dataDirectory, null));
                Assert.True(new ServerConnectionViewModel(Copy(config.ServerConnection)).TryConnect());
                PgBundledServerHelper.StopServer(dataDirectory, null);
                Assert.False(PgBundledServerHelper.IsServerActive(dataDirectory, null));
            }
            finally
            {
                // Stops a server left running by a failed assertion, so that the directory can be
                // deleted.
                if (PgBundledServerHelper.IsServerActive(dataDirectory, null))
                    PgBundledServerHelper.StopServer(dataDirectory, null);
                Directory.Delete(Path.GetDirectoryName(dataDirectory), true);
                DatabaseLoader.RetryDelay = savedDelay;
                config.IsUsingCustomServer = false;
                config.CustomServerConnection = null;
                config.DataDirectory = savedDataDirectory;
                config.BundledServerConnection.Port = savedPort;
            }
        }

        /// <summary>
        /// Each call inserts a separate row, that is another part of the player's statistics. The
        /// summary is stored in its protobuf-serialized form.
        /// </summary>
        private static void InsertPlayerPdi(string nickname, Rooms room, int cashHands, int tournamentHands)
        {
            var summary = new PlayerWinningsSummary();
            summary.CashWinData.HandsCount = cashHands;
            summary.TournamentsWinData.HandsCount = tournamentHands;
            "INSERT INTO player_pdi (room_id, nickname, winnings_summary) VALUES (@room, @nickname, @summary)".ExecuteNonQuery(
                new NpgsqlParameter("room", (int)room), new NpgsqlParameter("nickname", nickname),
                new NpgsqlParameter("summary", ProtoHelper.SerializeToBytes(summary)));
        }

        /// <summary>
        /// Rows of the same player (statistics saved in parts) are merged into one player; the
        /// repository ranks players by hands and forgets them when the statistics are cleared.
        /// </summary>
        [Fact]
        public void PlayersRepository_LoadsThePlayersOfPlayerPdiMergingTheirRows()
        {
            using (new TestDatabase("players"))
            {
                InsertPlayerPdi("alice", Rooms.PokerStars, 100, 0);
                InsertPlayerPdi("alice", Rooms.PokerStars, 50, 20);
                InsertPlayerPdi("alice", Rooms.PartyPoker, 10, 0);
                InsertPlayerPdi("bob", Rooms.PokerStars, 30, 0);

                // Load is Reload followed by telemetry (WPF); Reload is the reading.
                var repository = new PlayersRepository();
                // Four rows but three players: the two PokerStars rows of alice merge, while her
                // PartyPoker row stays a player of its own.
                Assert.Equal(3, repository.Reload());
                Assert.True(repository.ContainsPlayer("alice".ToNicknameRoom(Rooms.PartyPoker)));
                Assert.False(repository.ContainsPlayer("carol".ToNicknameRoom(Rooms.PokerStars)));
                PlayerHandsData alice = repository.GetMostActivePlayer();
                Assert.Equal("alice".ToNicknameRoom(Rooms.PokerStars), alice.Player);
                // Cash and tournament hands of both parts together: 100 + 50 + 20 = 170.
                Assert.Equal(170, alice.HandsCount);
                // Ranked by hands: alice on PokerStars with 170, then bob with 30. Alice on
                // PartyPoker with 10 comes third and is cut off.
                Assert.Equal(new[] { 170, 30 }, repository.GetMostActivePlayers(2).Select(x => x.HandsCount));
                Assert.Equal("bob", repository.GetMostActivePlayer(new[] { "bob".ToNicknameRoom(Rooms.PokerStars), "carol".ToNicknameRoom(Rooms.PokerStars) }).Nickname);
                // Cash 100 + 50 + 10 + 30 = 190 across all rows; the tournament hands are the 20
                // of one part.
                Assert.Equal(190, repository.CashHandsCount);
                Assert.Equal(20, repository.TourneyHandsCount);

                // Publishing on the global event aggregator empties the repository. The table
                // itself is untouched, so the next Reload finds the three players again.
                global::Common.Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
                Assert.Equal(0, repository.GetPlayersCount());
                Assert.Equal(3, repository.Reload());
            }
        }

        /// <summary>
        /// InsertPlayersCash adds new players only; UpdatePlayersCash's statement rewrites the
        /// base stats of stored players (a quote in a nickname included) and skips unknown ones.
        /// </summary>
        [Fact]
        public void UpdatePlayersCash_RewritesTheStoredPlayersBaseStats()
        {
            using (new TestDatabase("playerscash"))
            {
                Player Make(string nickname, int vpipCases, int hands) => new Player
                {
                    Room = Rooms.PokerStars,
                    Nickname = nickname,
                    BaseStats = new BaseStats { VpipCases = vpipCases, PfrCases = 2, VpipOpps = 10, LimpCases = 1, LimpOpps = 4, Hands = hands }
                };

                var insert = new InsertPlayersCash();
                insert.Add(Make("o'neil", 3, 10));
                insert.Add(Make("bob", 5, 10));
                insert.Execute();
                insert.Add(Make("bob", 9, 99));
                insert.Execute();

                var update = new UpdatePlayersCash();
                update.Add(Make("o'neil", 6, 20));
                update.Add(Make("carol", 7, 30));
                update.Execute();

                var repository = new PlayersBaseStatsRepository();
                repository.WaitLoadingPlayers();
                BaseStats oneil = repository.Get("o'neil", Rooms.PokerStars);
                // The percentages divide by the opportunities, not by hands: Vpip 6/10 = 60, Pfr
                // 2/10 = 20, Limp 1/4 = 25. Dividing by the 20 hands would give 30 for Vpip.
                Assert.Equal((6, 20, 60.0, 20.0, 25.0), (oneil.VpipCases, oneil.Hands, oneil.Vpip, oneil.Pfr, oneil.Limp));
                Assert.Equal((5, 10), (repository.Get("bob", Rooms.PokerStars).VpipCases, repository.Get("bob", Rooms.PokerStars).Hands));
                Assert.Null(repository.Get("carol", Rooms.PokerStars));
                // The room is part of a player's identity: bob on PartyPoker was never stored.
                Assert.Null(repository.Get("bob", Rooms.PartyPoker));
            }
        }

        /// <summary>
        /// A tournament's record is made from its first hand (buy-in with rake, starting stack in
        /// chips and big blinds) and kept once; ClearAndSave writes all records as one blob that
        /// another repository reads back.
        /// </summary>
        [Fact]
        public async Task TournamentInfoRepository_KeepsEachTournamentFromItsHandsInOneBlob()
        {
            using (new TestDatabase("tournaments"))
            {
                ParseAndProcess.Hand hand = HandParsingTests.Process(HandParsingTests.PokerStarsTournament());
                var repository = new TournamentInfoRepository();
                repository.OnHandImported(hand);
                // The same hand imported twice still gives one tournament record.
                repository.OnHandImported(hand);
                repository.ClearAndSave();

                var reread = new TournamentInfoRepository();
                await reread.LoadAsync();
                Assert.False(reread.IsLoading);
                TournamentInfo info = reread.Get(90001);
                Assert.Equal(11f, info.BuyIn);
                Assert.Equal(1f, info.Rake);
                Assert.Equal(4000, info.InitialStacksize);
                // A 4000-chip stack being 20 big blinds means the first hand's big blind was 200.
                Assert.Equal(20, info.InitialStacksizeInBb);
                Assert.Equal(9, info.TableSize);
                Assert.Null(reread.Get(90002));
                // All records are saved as a single row in entities_blobs.
                Assert.Equal(1, Convert.ToInt32("SELECT count(*) FROM entities_blobs".ExecuteScalar()));
            }
        }

        private static void AddHands(PlayersStatisticsData psd, int hands, int cases)
        {
            GameTypeStatData gameType = psd.GetGameTypeDateOrCreate(1);
            gameType.HandsCount += hands;
            if (!gameType.FiltersData.ContainsKey(7))
                gameType.FiltersData.Add(7, new StatData());
            gameType.FiltersData[7].Cases += cases;
            gameType.FiltersData[7].Opportunities += hands;
            psd.TotalHandsCount += hands;
            psd.WinnningsSummary.CashWinData.HandsCount += hands;
            // The hand count doubles as the report row's HandId and as the day in January, so it
            // must be between 1 and 31.
            psd.Add(new ReportHandData { HandId = hands, Date = new DateTime(2024, 1, hands) });
        }

        /// <summary>
        /// A partial cache's flush adds each player's new statistics as another part; a full
        /// cache reads all parts merged and its flush leaves them as the player's only part.
        /// Either flush empties the cache, and what the automatic import changed counts as unsaved
        /// until then.
        /// </summary>
        [Fact]
        public void PsdCache_FlushAddsPartsOrReplacesThemWithTheMergedStatistics()
        {
            using (new TestDatabase("psd"))
            {
                NicknameRoom alice = "alice".ToNicknameRoom(Rooms.PokerStars);
                // One player_pdi row per stored part of a player's statistics.
                int Parts() => Convert.ToInt32("SELECT count(*) FROM player_pdi".ExecuteScalar());

                var partial = new PsdPartialCache();
                PlayersStatisticsData psd = partial.GetItem(alice);
                AddHands(psd, 3, 1);
                psd.IsChangedByAutoImport = true;
                Assert.True(partial.HasChangedAfterAutoImport());
                partial.FlushAllItems();
                Assert.True(partial.IsEmpty);
                Assert.False(partial.HasChangedAfterAutoImport());

                psd = partial.GetItem(alice);
                Assert.True(psd.IsPartial);
                AddHands(psd, 2, 2);
                // The partial item adds the stored part to its own: 3 + 2 = 5 hands and 1 + 2 = 3
                // cases.
                Assert.Equal((5, 3), (psd.GetHandsCount(1), psd.GetGameTypeDataFull(1).FiltersData[7].Cases));
                partial.FlushAllItems();
                // The partial flush added a second row instead of rewriting the first one.
                Assert.Equal(2, Parts());

                var repository = new PlayersRepository();
                repository.Reload();
                Assert.Equal(5, repository.GetPlayer(alice).HandsCount);

                var cache = new PsdCache();
                psd = cache.GetItem(alice);
                // The full cache reads both parts merged: 5 hands, 3 cases and 5 total hands.
                Assert.Equal((5, 3, 5), (psd.GetHandsCount(1), psd.GetGameTypeDataFull(1).FiltersData[7].Cases, psd.TotalHandsCount));
                AddHands(psd, 1, 1);
                cache.FlushAllItems();
                // The full flush replaced both parts with one merged row: 6 hands and 4 cases,
                // checked below.
                Assert.Equal(1, Parts());
                psd = PsdCache.LoadFromDatabase(alice);
                Assert.Equal((6, 4, 6), (psd.GetHandsCount(1), psd.GetGameTypeDataFull(1).FiltersData[7].Cases, psd.WinnningsSummary.TotalHandsCount));
                // The report rows of all three AddHands calls (hand ids 3, 2 and 1) survive the
                // merges and are read back as 1, 2, 3.
                Assert.Equal(new[] { 1, 2, 3 }, psd.ReportData.CashDatas.Select(x => x.HandId));
                Assert.Null(PsdCache.LoadFromDatabase("bob".ToNicknameRoom(Rooms.PokerStars)));
            }
        }

        private static ServerConnection Copy(ServerConnection sc) =>
            new ServerConnection { Host = sc.Host, Port = sc.Port, User = sc.User, Password = sc.Password };

        /// <summary>
        /// Port 0 makes the system pick a free port. It is released again before the test uses it,
        /// so it is only known to be free at that moment.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static async Task WaitUntil(Func<bool> condition)
        {
            // Polls at most 300 times, 100 ms apart, which is about 30 seconds. The final
            // assertion then fails the test if the condition never held.
            for (int i = 0; i < 300 && !condition(); i++)
                await Task.Delay(100);
            Assert.True(condition());
        }
    }
}
