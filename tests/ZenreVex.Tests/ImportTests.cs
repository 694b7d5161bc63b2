using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Workflow = ZenreVex.Common.Workflow;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Manual import, statistics building and automatic import into PostgreSQL databases of the
    /// test's own (ConfigDbServer's server), dropped after, with the services ImportModule
    /// registers. Not run in parallel: the database connection and Workflow are static.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class ImportTests
    {
        private static readonly Filter OpenRaise = NewFilter(9101, Street(Streets.Preflop, Act(true, ActionTypes.Raise, ActionParameters.IsFirstNonFoldActionOnStreet)));
        private static readonly Filter CallVsRaise = NewFilter(9102, Street(Streets.Preflop, Act(false, ActionTypes.Raise), Act(true, ActionTypes.Call)));
        private static readonly Filter Cbet = NewFilter(9103, Street(Streets.Preflop, Act(true, ActionTypes.Raise)), Street(Streets.Flop, Act(true, ActionTypes.Bet)));

        private static readonly Common.Repository<Filter> Filters = NewRepository<Filter>(OpenRaise, CallVsRaise, Cbet);
        private static readonly Common.Repository<FilterGroup> FilterGroups = NewRepository<FilterGroup>();
        private static readonly PlayersBaseStatsRepository BaseStats = new PlayersBaseStatsRepository();
        private static readonly Lazy<bool> ImportModuleStarted = new Lazy<bool>(() =>
        {
            new ImportModule().Initialize();
            Workflow.Get<AutoImportWorker>().Stop();
            return true;
        });

        [Fact]
        public void ImportFolder_StoresItsHandsAndMarksTheFile_ASecondImportSkipsIt()
        {
            using (var db = new TestDatabase())
            {
                string file = Path.Combine(db.Directory, "HH20200601 Alpha II.txt");
                File.WriteAllText(file, CashHand(200000000001, "Ann") + "\r\n\r\n" + CashHand(200000000002, "Dan") + "\r\n");
                File.WriteAllText(Path.Combine(db.Directory, "notes.log"), CashHand(200000000003, "Eve"));

                var files = HandsFromFilesProvider.GetHhFiles(db.Directory).ToList();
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
        }

        /// <summary>
        /// Two rooms' files of a folder, then the build: each player's statistics count his hands
        /// and, for each filter, the hands that were its opportunities and its cases.
        /// </summary>
        [Fact]
        public void ImportFolderOfTwoRooms_ThenBuild_PlayersStatisticsHoldTheirHands()
        {
            using (var db = new TestDatabase())
            {
                ImportTwoRooms(db);

                var observer = Build();

                Assert.Equal(3, observer.HandsProcessedCount);
                Assert.Equal(3, DatabaseService.GetBuiltHandsCount());
                AssertTwoRoomsStatistics();
            }
        }

        /// <summary>
        /// The built count marks the hands built: a second build finds none, a stopped one builds
        /// none, and after clearing every hand is unbuilt again and the rebuild counts the same.
        /// </summary>
        [Fact]
        public void BuiltHands_SecondBuildFindsNone_ClearThenRebuildGivesTheSameCounts()
        {
            using (var db = new TestDatabase())
            {
                ImportTwoRooms(db);
                Build();
                IUnbuiltHandsProvider unbuilt = Workflow.Get<IUnbuiltHandsProvider>();

                Assert.False(unbuilt.HasUnbuiltHands());
                Assert.Equal(0, unbuilt.GetUnbuiltHandsCount());
                Assert.Equal(0, Build().HandsProcessedCount);

                UnbuiltHandsProvider.ClearAllStatistics();
                Assert.False(unbuilt.HasBuiltHands());
                Assert.Equal(3, unbuilt.GetUnbuiltHandsCount());
                Assert.Equal(3, unbuilt.GetUnbuiltHandsCount(new DateTime(2020, 1, 1)));
                Assert.Equal(0, unbuilt.GetUnbuiltHandsCount(new DateTime(2030, 1, 1)));
                Assert.Null(PsdCache.LoadFromDatabase("Hero".ToNicknameRoom(Rooms.PokerStars)));

                Assert.Equal(0, Build(new CancellationToken(true)).HandsProcessedCount);
                Assert.Equal(3, unbuilt.GetUnbuiltHandsCount());

                Build();
                AssertTwoRoomsStatistics();
            }
        }

        /// <summary>
        /// Without a licence (the stand-in server gives none) only hands within the free limits get
        /// statistics; a hand at 0.50/1 is stored and counted as built, its players get nothing.
        /// </summary>
        [Fact]
        public void HandAboveTheFreeStakeLimit_IsStoredButGetsNoStatistics()
        {
            using (var db = new TestDatabase())
            {
                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000001, "Ann"), CashHand(200000000005, "Zed", 1m) },
                    CancellationToken.None, null, DateTime.MinValue);

                Build();

                Assert.Equal(2, DatabaseService.GetBuiltHandsCount());
                Assert.Equal(1, Psd("Hero", Rooms.PokerStars).TotalHandsCount);
                Assert.Null(PsdCache.LoadFromDatabase("Zed".ToNicknameRoom(Rooms.PokerStars)));
            }
        }

        /// <summary>
        /// Another database of the program's own type is found as such and its hands come in
        /// through the light import, as ImportViewModel imports a side database.
        /// </summary>
        [Fact]
        public void ImportFromAnotherDatabaseOfTheProgramsType_StoresItsHands()
        {
            using (var source = new TestDatabase())
            {
                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000001, "Ann"), HandParsingTests.PacificCash() },
                    CancellationToken.None, null, DateTime.MinValue);

                using (new TestDatabase())
                {
                    ISideTrackerService side = SideTrackersHelper.GetSideTrackerService(source.Server, source.Name);
                    Assert.Equal(DatabaseTypes.TELVAREL3, side.DatabaseType);

                    var observer = new LightImportObserver(0);
                    ImportHelper.ImportLightFromHh(side.GetAllHands(DateTime.MinValue), CancellationToken.None, observer, DateTime.MinValue);

                    Assert.Equal(2, observer.HandsProcessedCount);
                    Assert.Equal(new[] { Rooms.PokerStars, Rooms.Pacific },
                        "SELECT room_id FROM handhistory ORDER BY hh_id".ExecuteQuery(dr => (Rooms)dr.GetInt32(0)));
                }
            }
        }

        /// <summary>
        /// A hand written into a watched folder is stored, built at once and published.
        /// </summary>
        [Fact]
        public void AutoImport_HandWrittenIntoAWatchedFolder_IsPublishedWithItsStatistics()
        {
            using (var db = new TestDatabase())
            {
                string file = Path.Combine(db.Directory, "HH20200601 Alpha II.txt");
                File.WriteAllText(file, CashHand(200000000001, "Ann") + "\r\n\r\n");
                List<string> watched = ConfigAutoImport.I.HandHistoryDirectories;
                ConfigAutoImport.I.HandHistoryDirectories = new List<string> { db.Directory };
                var published = new List<Hand>();
                var received = new ManualResetEventSlim();
                var token = Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(x =>
                {
                    published.Add(x);
                    received.Set();
                }, true);
                var worker = new AutoImportWorker();
                try
                {
                    Assert.True(AutoImportWorker.IsStarted);
                    File.AppendAllText(file, CashHand(200000000002, "Dan") + "\r\n\r\n");

                    Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
                    worker.Stop();
                    Assert.Equal(new long[] { 200000000002 }, published.Select(x => x.GameNumber));
                    Assert.Equal(1, DatabaseService.GetBuiltHandsCount());
                    Assert.Equal((1, 1), Stat("Dan", Rooms.PokerStars, OpenRaise));
                    Assert.Null(PsdCache.LoadFromDatabase("Ann".ToNicknameRoom(Rooms.PokerStars)));
                }
                finally
                {
                    worker.Stop();
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(token);
                    ConfigAutoImport.I.HandHistoryDirectories = watched;
                }
            }
        }

        /// <summary>
        /// How a filter counts a player's play in a hand (PokerStarsCash: Ann opens with QQ, Hero
        /// calls with AK, flop A72: Hero checks and calls Ann's bet, river: Hero bets): the player's
        /// last action named is the decision; hand options and, with a hand strength that needs his
        /// cards, the cards decide among his action's cases; streets count together unless OR.
        /// </summary>
        [Theory]
        [InlineData("open raise", "Ann", true, true)]
        [InlineData("open raise", "Hero", false, false)]
        [InlineData("open raise, big blind up to 0.05", "Ann", false, false)]
        [InlineData("cbet with top pair", "Ann", false, true)]
        [InlineData("check-call the flop with top pair", "Hero", true, true)]
        [InlineData("bet flop and river", "Hero", false, false)]
        [InlineData("bet flop or river", "Hero", true, true)]
        public void FilterCheck_CountsTheDecisionOfThePlayer(string filter, string nickname, bool isCase, bool isOpportunity)
        {
            Hand hand = Hand.FromHandHistory(HandParsingTests.PokerStarsCash(), null, new RegHelper_EveryoneFish());
            var cells = new HandStrength { Card = new HandStrengthCard { Items = { new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair } } } };
            Filter checkedFilter = new Dictionary<string, Filter>
            {
                ["open raise"] = OpenRaise,
                ["open raise, big blind up to 0.05"] = NewFilter(1, OpenRaise.Streets[0]).Do(x => x.HandOptions[HandOptionParameters.BBRight] = 0.05),
                ["cbet with top pair"] = NewFilter(2, Cbet.Streets.ToArray()).Do(x => x.HandStregth = cells),
                ["check-call the flop with top pair"] = NewFilter(3, CallVsRaise.Streets[0],
                    Street(Streets.Flop, Act(true, ActionTypes.Check), Act(false, ActionTypes.Bet), Act(true, ActionTypes.Call))).Do(x => x.HandStregth = cells),
                ["bet flop and river"] = NewFilter(4, Street(Streets.Flop, Act(true, ActionTypes.Bet)), Street(Streets.River, Act(true, ActionTypes.Bet))),
                ["bet flop or river"] = NewFilter(5, Street(Streets.Flop, Act(true, ActionTypes.Bet)), Street(Streets.River, Act(true, ActionTypes.Bet))).Do(x => x.IsStreetsOR = true)
            }[filter];

            HitCaseOpp result = new HandAnalyzer(hand).Check(new FilterCheckProxy(checkedFilter), hand.GetPlayer(nickname)).HitCaseOpp;

            Assert.Equal((isCase, isOpportunity), (result.Case, result.Opp));
        }

        /// <summary>
        /// iPoker hands go into an archive file: the session header once, then each hand's game.
        /// </summary>
        [Fact]
        public void IPokerArchive_WritesTheHeaderOnceAndEachHandsGame()
        {
            string file = Path.Combine(Path.GetTempPath(), "zenrevex_ipoker_" + Guid.NewGuid().ToString("N") + ".xml");
            Hand hand = Hand.FromHandHistory(HandParsingTests.IPokerCash(), null, new RegHelper_EveryoneFish());
            try
            {
                IPokerArchiveHelper.WriteHandsIntoFile(file, new[] { hand });
                IPokerArchiveHelper.WriteHandsIntoFile(file, new[] { hand });

                string text = File.ReadAllText(file);
                Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<general>\r\n    <mode>real</mode>", text);
                Assert.Equal(2, text.Split("<game gamecode=\"600000001\">").Length - 1);
                Assert.EndsWith("</game>" + Environment.NewLine, text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The cached statistics are flushed when usage passes the limit that the free memory
        /// sets, and always under 200 MB free.
        /// </summary>
        [Theory]
        [InlineData(5000, 7999, false)]
        [InlineData(5000, 8001, true)]
        [InlineData(400, 1501, true)]
        [InlineData(800, 1501, false)]
        [InlineData(800, 3001, true)]
        [InlineData(1500, 5001, true)]
        [InlineData(2500, 6001, true)]
        [InlineData(3500, 6001, false)]
        [InlineData(3500, 7001, true)]
        [InlineData(150, 100, true)]
        public void SavePlayersManager_IsOutOfMemoryLimit(float availableMb, float usedMb, bool expected)
        {
            using (var manager = new SavePlayersManager(new ThreadLocal<BuildStatsHelper>(true)))
                Assert.Equal(expected, manager.IsOutOfMemoryLimit(availableMb, usedMb));
        }

        /// <summary>
        /// A save that fails (here no database is set) still ends, so the timer's and the memory
        /// monitor's later saves are not skipped.
        /// </summary>
        [Fact]
        public void SavePlayersManager_AFailedSaveStillEnds()
        {
            using (var database = new TestDatabase())
            {
                var helpers = new ThreadLocal<BuildStatsHelper>(() => new BuildStatsHelper(null), true);
                using (var manager = new SavePlayersManager(helpers))
                {
                    helpers.Value.PsdCache.GetPsd("Ann".ToNicknameRoom(Rooms.PokerStars));
                    ConnectionProvider.IConnectionProvider = null;
                    try
                    {
                        Assert.ThrowsAny<Exception>(() => manager.SavePlayers());
                    }
                    finally
                    {
                        ConnectionProvider.IConnectionProvider = database;
                    }
                    Assert.False(manager.IsSavingPlayers);
                }
            }
        }

        /// <summary>
        /// The build adds each player's play to his base stats, kept in the program's repository
        /// and written to the players table: Ann opens, Bob and Cid fold, Hero calls in the big
        /// blind; then a tournament hand where Ann folds on the button, Bob completes the small
        /// blind (a limp) and Hero checks. Counts: hands, VPIP, PFR, VPIP opportunities, limps,
        /// limp opportunities.
        /// </summary>
        [Fact]
        public void Build_WritesEachPlayersBaseStats_ASecondBuildUpdatesThem()
        {
            using (new TestDatabase())
            {
                PlayersBaseStatsRepository baseStats = Workflow.RegisterInstance(new PlayersBaseStatsRepository());
                Workflow.RegisterInstance(new TournamentInfoRepository());
                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000001, "Ann") }, CancellationToken.None, null, DateTime.MinValue);
                BuildOnAThreadOfItsOwn();

                Assert.Equal((1, 1, 1, 1, 0, 1), Counts(baseStats, "Ann"));
                Assert.Equal((1, 1, 0, 1, 0, 0), Counts(baseStats, "Hero"));
                Assert.Equal((1, 0, 0, 1, 0, 0), Counts(new PlayersBaseStatsRepository(), "Bob"));

                ImportHelper.ImportLightFromHh(new[] { ReportsDatabaseTests.TournamentHand(200000000011, 91001, "07:30:00") },
                    CancellationToken.None, null, DateTime.MinValue);
                BuildOnAThreadOfItsOwn();

                foreach (PlayersBaseStatsRepository repository in new[] { baseStats, new PlayersBaseStatsRepository() })
                {
                    Assert.Equal((2, 1, 1, 2, 0, 2), Counts(repository, "Ann"));
                    Assert.Equal((2, 1, 0, 2, 1, 1), Counts(repository, "Bob"));
                    Assert.Equal((1, 0, 0, 1, 0, 0), Counts(repository, "Cid"));
                    Assert.Equal((2, 1, 0, 2, 0, 0), Counts(repository, "Hero"));
                }
            }
        }

        /// <summary>
        /// A hand is built once whatever the order of the builds: a build of the import period
        /// leaves the older hand for the next build, and a hand the automatic import builds while
        /// a manual import's hand waits for its build is not built again.
        /// </summary>
        [Fact]
        public void EveryHandIsBuiltOnce_AfterABuildOfThePeriod_AndAnAutomaticHandBeforeTheBuild()
        {
            using (var db = new TestDatabase())
            {
                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000001, "Ann", date: "2020/05/01"), CashHand(200000000002, "Dan"),
                    CashHand(200000000003, "Eve") }, CancellationToken.None, null, DateTime.MinValue);
                IUnbuiltHandsProvider unbuilt = Workflow.Get<IUnbuiltHandsProvider>();
                ImportHelper.BuildStats(unbuilt.GetUnbuiltHands(new DateTime(2020, 5, 15)), CancellationToken.None, null);

                Assert.Equal(new long[] { 200000000001 }, unbuilt.GetUnbuiltHands().Select(x => x.GameNumber));
                Assert.Equal(2, DatabaseService.GetBuiltHandsCount());

                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000004, "Fay") }, CancellationToken.None, null, DateTime.MinValue);
                using (AutoImporting(db, CashHand(200000000005, "Gus")))
                    Build();

                Assert.False(unbuilt.HasUnbuiltHands());
                Assert.Equal(5, DatabaseService.GetBuiltHandsCount());
                Assert.Equal(5, Psd("Hero", Rooms.PokerStars).TotalHandsCount);
                foreach (string villain in new[] { "Ann", "Dan", "Eve", "Fay", "Gus" })
                    Assert.Equal((1, 1), Stat(villain, Rooms.PokerStars, OpenRaise));
            }
        }

        /// <summary>
        /// Once a manual build ends the players list holds the players it built; the players and
        /// the tournaments are read back from the database as after a restart.
        /// </summary>
        [Fact]
        public void ImportAndBuild_PlayersAndTournaments_AreKeptAfterTheBuildAndARestart()
        {
            using (new TestDatabase())
            {
                var players = new PlayersRepository();
                players.Reload();
                Workflow.RegisterInstance(new TournamentInfoRepository());
                ImportHelper.ImportLightFromHh(new[] { CashHand(200000000001, "Ann"), ReportsDatabaseTests.TournamentHand(200000000011, 91001, "07:30:00") },
                    CancellationToken.None, null, DateTime.MinValue);
                BuildOnAThreadOfItsOwn();
                // As ImportViewModel.BuildStatsAsync ends.
                Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);

                string[] nicknames = { "Ann", "Bob", "Cid", "Hero" };
                Assert.True(SpinWait.SpinUntil(() => players.GetPlayersCount() == 4, TimeSpan.FromSeconds(30)));
                var restarted = new PlayersRepository();
                restarted.Reload();
                foreach (PlayersRepository repository in new[] { players, restarted })
                    Assert.Equal(nicknames, repository.GetAllPlayers().Select(x => x.Player.Nickname).OrderBy(x => x));
                Assert.Equal(2, restarted.GetPlayer(new NicknameRoom { Nickname = "Hero", Room = Rooms.PokerStars }).HandsCount);

                TournamentInfo tournament = new TournamentInfoRepository().Get(91001);
                Assert.Equal((5.5f, 1500, 9), (tournament.BuyIn, (int)tournament.InitialStacksize, tournament.TableSize));
            }
        }

        private static void ImportTwoRooms(TestDatabase db)
        {
            File.WriteAllText(Path.Combine(db.Directory, "HH20200601 Alpha II.txt"),
                CashHand(200000000001, "Ann") + "\r\n\r\n" + CashHand(200000000002, "Dan") + "\r\n");
            File.WriteAllText(Path.Combine(db.Directory, "888poker Aberdeen.txt"), HandParsingTests.PacificCash());
            List<string> files = HandsFromFilesProvider.GetHhFiles(db.Directory).ToList();
            ImportHelper.ImportLightFromFiles(files, CancellationToken.None, new LightImportObserver(files.Count), DateTime.MinValue);
        }

        /// <summary>
        /// The build as ImportViewModel.BuildStatsAsync runs it.
        /// </summary>
        private static BuildStatsWorkerObserver Build(CancellationToken cancellationToken = default)
        {
            IUnbuiltHandsProvider unbuilt = Workflow.Get<IUnbuiltHandsProvider>();
            using (var observer = new BuildStatsWorkerObserver(unbuilt.GetUnbuiltHandsCount()))
            {
                ImportHelper.BuildStats(unbuilt.GetUnbuiltHands(), cancellationToken, observer);
                return observer;
            }
        }

        /// <summary>
        /// The build on a thread of its own: its builder takes the services registered now.
        /// </summary>
        private static void BuildOnAThreadOfItsOwn()
        {
            var build = new Thread(() => Build());
            build.Start();
            build.Join();
        }

        /// <summary>
        /// The automatic import of a folder of the test, running until disposed, once it has built
        /// the hand written into the folder.
        /// </summary>
        private static AutoImportWorker AutoImporting(TestDatabase db, string hh)
        {
            string file = Path.Combine(db.Directory, "HH20200601 Beta.txt");
            File.WriteAllText(file, "");
            List<string> watched = ConfigAutoImport.I.HandHistoryDirectories;
            ConfigAutoImport.I.HandHistoryDirectories = new List<string> { db.Directory };
            var received = new ManualResetEventSlim();
            var token = Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(x => received.Set(), true);
            try
            {
                var worker = new AutoImportWorker();
                File.AppendAllText(file, hh + "\r\n\r\n");
                Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
                return worker;
            }
            finally
            {
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(token);
                ConfigAutoImport.I.HandHistoryDirectories = watched;
            }
        }

        private static (int, int, int, int, int, int) Counts(PlayersBaseStatsRepository repository, string nickname)
        {
            repository.WaitLoadingPlayers();
            BaseStats stats = repository.Get(nickname, Rooms.PokerStars);
            return (stats.Hands, stats.VpipCases, stats.PfrCases, stats.VpipOpps, stats.LimpCases, stats.LimpOpps);
        }

        private static void AssertTwoRoomsStatistics()
        {
            Assert.Equal(2, Psd("Hero", Rooms.PokerStars).TotalHandsCount);
            Assert.Equal(2, Psd("Hero", Rooms.PokerStars).GetHandsCount(1));
            Assert.Equal(1, Psd("Hero", Rooms.Pacific).TotalHandsCount);

            Assert.Equal((1, 1), Stat("Ann", Rooms.PokerStars, OpenRaise));
            Assert.Equal((1, 1), Stat("Dan", Rooms.PokerStars, Cbet));
            Assert.Equal((0, 0), Stat("Bob", Rooms.PokerStars, OpenRaise));
            Assert.Equal((0, 2), Stat("Bob", Rooms.PokerStars, CallVsRaise));
            Assert.Equal((2, 2), Stat("Hero", Rooms.PokerStars, CallVsRaise));
            Assert.Equal((0, 0), Stat("Hero", Rooms.PokerStars, Cbet));

            Assert.Equal((1, 1), Stat("Ann", Rooms.Pacific, Cbet));
            Assert.Equal((1, 1), Stat("Hero", Rooms.Pacific, CallVsRaise));
        }

        private static PlayersStatisticsData Psd(string nickname, Rooms room)
        {
            return PsdCache.LoadFromDatabase(nickname.ToNicknameRoom(room));
        }

        private static (int, int) Stat(string nickname, Rooms room, Filter filter)
        {
            StatData stat = Psd(nickname, room)?.GetGameTypeDataFull(1)?.GetStatData(filter.Id);
            return (stat?.Cases ?? 0, stat?.Opportunities ?? 0);
        }

        private static Filter NewFilter(int id, params StreetFilterOptions[] streets)
        {
            return new Filter { Id = id, Name = "Filter " + id, Streets = streets.ToList() };
        }

        private static StreetFilterOptions Street(Streets street, params ActionInFilter[] actions)
        {
            return new StreetFilterOptions { Street = street, ActionRows = { new ActionRow { Actions = actions.ToList() } } };
        }

        private static ActionInFilter Act(bool isPlayers, ActionTypes type, params ActionParameters[] flags)
        {
            return new ActionInFilter { IsPlayersAction = isPlayers, Type = type, Pars = flags.ToDictionary(x => x, x => 1.0) };
        }

        private static Common.Repository<T> NewRepository<T>(params T[] entities) where T : Common.MultiEntity
        {
            var repository = new Common.Repository<T>(new Common.SaveLoadObjectProto(), Path.GetTempPath(), ".none", Path.GetTempPath());
            foreach (T entity in entities)
                repository.AddObject(entity);
            return repository;
        }

        /// <summary>
        /// A new database of the program's type as the main database, with the services the
        /// program registers for the import, and a folder; dropped and deleted on Dispose.
        /// </summary>
        private sealed class TestDatabase : IDisposable, IConnectionProvider
        {
            private readonly IConnectionProvider previous = ConnectionProvider.IConnectionProvider;

            public TestDatabase()
            {
                Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
                new LicenseModule().Initialize();
                Workflow.RegisterInstance(Filters);
                Workflow.RegisterInstance(FilterGroups);
                Workflow.RegisterInstance(BaseStats);

                Server = ConfigDbServer.I.ServerConnection;
                Name = $"zenrevex_test_import_{Guid.NewGuid():N}".Substring(0, 40);
                Directory = Path.Combine(Path.GetTempPath(), "zenrevex_import_" + Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(Directory);
                DatabaseService.CreateDatabase(Server, Name);
                ConnectionProvider.IConnectionProvider = this;
                // Stopping the automatic import saves the statistics cached so far (by builds of
                // earlier tests too), so it needs a database.
                _ = ImportModuleStarted.Value;
            }

            public ServerConnection Server { get; }
            public string Name { get; }
            public string Directory { get; }
            ServerConnection IConnectionProvider.ServerConnection => Server;
            string IConnectionProvider.DatabaseName => Name;

            public void Dispose()
            {
                ConnectionProvider.IConnectionProvider = previous;
                PgDatabaseHelper.DropDatabase(Server, Name);
                System.IO.Directory.Delete(Directory, true);
            }
        }

        /// <summary>
        /// A PokerStars cash hand: the villain opens to 3 big blinds, Bob and Cid fold, Hero calls
        /// in the big blind, checks the flop and folds to the villain's bet.
        /// </summary>
        private static string CashHand(long number, string villain, decimal bb = 0.10m, string date = "2020/06/01") => string.Join("\r\n",
            $"PokerStars Hand #{number}: Hold'em No Limit (${Money(bb / 2)}/${Money(bb)} USD) - {date} 07:00:00 ET",
            "Table 'Alpha II' 6-max Seat #2 is the button",
            $"Seat 1: {villain} (${Money(bb * 100)} in chips)",
            $"Seat 2: Bob (${Money(bb * 125)} in chips)",
            $"Seat 3: Cid (${Money(bb * 90)} in chips)",
            $"Seat 4: Hero (${Money(bb * 100)} in chips)",
            $"Cid: posts small blind ${Money(bb / 2)}",
            $"Hero: posts big blind ${Money(bb)}",
            "*** HOLE CARDS ***",
            "Dealt to Hero [Ah Kd]",
            $"{villain}: raises ${Money(bb * 2)} to ${Money(bb * 3)}",
            "Bob: folds ",
            "Cid: folds ",
            $"Hero: calls ${Money(bb * 2)}",
            "*** FLOP *** [As 7d 2c]",
            "Hero: checks ",
            $"{villain}: bets ${Money(bb * 4)}",
            "Hero: folds ",
            $"Uncalled bet (${Money(bb * 4)}) returned to {villain}",
            $"{villain} collected ${Money(bb * 6.5m)} from pot",
            "*** SUMMARY ***",
            $"Total pot ${Money(bb * 6.5m)} | Rake $0",
            "Board [As 7d 2c]",
            $"Seat 1: {villain} collected (${Money(bb * 6.5m)})",
            "Seat 4: Hero (big blind) folded on the Flop") + "\r\n";

        private static string Money(decimal amount) =>
            amount.ToString(amount == decimal.Truncate(amount) ? "0" : "0.00", CultureInfo.InvariantCulture);
    }

    [CollectionDefinition(nameof(ImportTests), DisableParallelization = true)]
    public class ImportTestsCollection
    {
    }
}
