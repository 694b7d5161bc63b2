using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Xunit;
using Common;
using Workflow = ZenreVex.Common.Workflow;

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

        /// <summary>
        /// The records the stand-in side software sends from a file reach the HUD as HudModule
        /// hands them on (to HudManager, which subscribes to events whose data holds WPF points
        /// and so cannot be made here): each record with its hand's records so far as one
        /// sequence, numbered overall and on its table. A record of a hand never started is
        /// dropped unnumbered; a StartHand begins the table's next hand.
        /// </summary>
        [Fact]
        public void LiveRecords_FromTheSideSoftware_ReachTheHudAsTheirHandsSequenceNumberedOverallAndOnTheTable()
        {
            long game = 720000000 + Environment.TickCount % 1000000;
            const string f = "\x1F", p = "\x1E", d = "\x1D";
            string Start(long number, int table) => string.Join(f, "StartHand", number, table, "0.05", "0.10", "0", "6",
                string.Join(p, $"0{d}Ann{d}10{d}0{d}1", $"1{d}Hero{d}10{d}1{d}1"));
            string[] records = { Start(game, 5151), Start(game + 1, 5252), string.Join(f, "Action", game + 9, "Ann", "1", ""),
                string.Join(f, "Action", game, "Hero", "4", "0.30"), Start(game + 2, 5151) };
            string file = Path.GetTempFileName();
            File.WriteAllText(file, string.Join("\r\n", records));

            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port, previousPort = ConfigHudGeneral.I.SideSoftwarePort;
            listener.Stop();
            ConfigHudGeneral.I.SideSoftwarePort = port;
            var received = new System.Collections.Concurrent.BlockingCollection<DynamicMessagesSequence>();
            try
            {
                using (var receiver = new DynamicMessagesReceiver(received.Add, (hand, index) => { }))
                {
                    receiver.Start();
                    Assert.Equal(0, SideSoftwareStub.Program.Main(new[] { "--file", file, "--port", port.ToString(), "--software", "StarsHelper" }));
                    var sequences = Enumerable.Range(0, 4).Select(x => received.TryTake(out var sequence, 20000) ? sequence : null).ToList();

                    Assert.Equal(new[] { (1, 1, 5151), (2, 1, 5252), (3, 2, 5151), (4, 3, 5151) },
                        sequences.Select(x => (x.IndexOverall, x.IndexOnTable, (int)x.TableHwnd)));
                    Assert.Equal((records[0] + "\n" + records[3], game, Rooms.PokerStars, SideSoftware.StarsHelper),
                        (sequences[2].DynamicMessage, sequences[2].GameNumber, sequences[2].Room, sequences[2].SideSoftware));
                    Assert.Equal(records[4], sequences[3].DynamicMessage);
                }
            }
            finally
            {
                ConfigHudGeneral.I.SideSoftwarePort = previousPort;
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// The HUD against a database of its own (ConfigDbServer's server, dropped after): players'
    /// statistics built from an imported hand, a HUD profile whose item is shown when a display
    /// filter hits, and that filter asking for the acting player's statistics.
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class HudDatabaseTests
    {
        internal static readonly Filter OpenRaise = NewFilter(9201, Act(true, ActionTypes.Raise, ActionParameters.IsFirstNonFoldActionOnStreet));
        internal static readonly Filter CallVsRaise = NewFilter(9202, Act(false, ActionTypes.Raise), Act(true, ActionTypes.Call));

        /// <summary>
        /// An open raise by a player who opened at least half of his chances, one at least.
        /// </summary>
        private static readonly Filter OpenByOpener = NewFilter(9203, Act(true, ActionTypes.Raise, ActionParameters.IsFirstNonFoldActionOnStreet)
            .Do(x => x.StatRanges.Add(new FilterStatRange { FilterId = OpenRaise.Id, Range = new ZenreVex.Common.Range(50, 100), MinOpportuniesCount = 1 })));

        private static readonly HudProfile Profile = new HudProfile
        {
            Id = 9301,
            Popup = new Popup(new StatPage { StatPageItems = { new StatPageItem { IdInPage = Guid.NewGuid(), Content = new StatsTable(1, 1),
                DisplayOptions = new DisplayOptions { FiltersToHit = new List<int> { OpenByOpener.Id } } } } })
        };

        internal static string Cash(long number, string opener = "Ann") =>
            HandParsingTests.PokerStarsCash().Replace("#200000000001", "#" + number).Replace("Ann", opener);

        /// <summary>
        /// At the start of a hand the HUD data holds the game type's HUD profile, the hero as the
        /// player on the preferred seat and the checks of the profile's display filters; after the
        /// open raise each seated player has display data, and the filter asking for the opener's
        /// statistics hits Ann (who opened her one chance in the built hand) but not Dan (no
        /// statistics).
        /// </summary>
        [Fact]
        public void HudData_HitsOfADisplayFilterFollowThePlayersStatisticsInTheDatabase()
        {
            using (new TestDatabase())
            {
                ConfigGameTypes.I.GameTypes[0].HudProfileId = Profile.Id;
                ImportAndBuild(Cash(200000000101));

                Hand start = HandHelper.GetHandInInitialStateProcessed(HandParsingTests.Process(Cash(200000000102)), null);
                HudData atStart = HudDataHelper.GetHudDataOnHandStart(start, HandSources.AutoImport, null, Common.LogSessions.Hud);
                Assert.Same(Profile, atStart.HudProfile);
                Assert.True(atStart.IsInitialHandState);
                Assert.Equal("Hero", atStart.PlayerOnPrefferedSeat.Nickname);
                Assert.Equal(new[] { OpenByOpener.Id }, atStart.HudPopupProxy.DisplayFiltersProxies.Select(x => x.BaseFilter.Id));

                HudData ann = AfterOpen(Cash(200000000103));
                Assert.Equal(new[] { "Ann", "Bob", "Cid", "Hero" }, ann.PlayerDynamicDisplayDatas.Select(x => x.Player.Nickname));
                Assert.Equal(new[] { OpenByOpener.Id }, ann.PlayersHitedFilters["Ann"]);
                Assert.Equal(new[] { OpenByOpener.Id }, ann.PlayerDynamicDisplayDatas[0].HitedDisplayFiltersIds);

                Assert.False(AfterOpen(Cash(200000000104, "Dan")).PlayersHitedFilters.ContainsKey("Dan"));
            }
        }

        /// <summary>
        /// The live messages of a table, handed to its TableHudManager as HudManager hands them,
        /// become the hand being played (once the table's title can be read), and the manager
        /// asks for the HUD profile of the hand's game type to draw it with. (HudManager itself
        /// subscribes to events whose data holds WPF points, so it cannot be made here.)
        /// </summary>
        [Fact]
        public void LiveMessages_ReachTheTablesManager_WhichBuildsTheHand()
        {
            using (new TestDatabase())
            {
                IProfileForGametypeProvider profiles = HudDataHelper.ProfileForGametypeProvider;
                var asked = new AskedProfiles();
                HudDataHelper.ProfileForGametypeProvider = asked;
                var table = new TableHudManager(new IntPtr(4343), Rooms.PokerStars, false);
                try
                {
                    long gameNumber = 710000000 + Environment.TickCount % 1000000;
                    const string f = "\x1F", p = "\x1E", d = "\x1D";
                    // A caption tool's start names the hero; amounts in cents, the window in hex.
                    string start = string.Join(f, "StartHand", gameNumber, "10F7", "5", "10", "0", "6", "Hero",
                        string.Join(p, $"0{d}Ann{d}1000{d}3{d}1", $"1{d}Bob{d}1250{d}2{d}1", $"2{d}Hero{d}1000{d}1{d}1"));
                    DynamicMessagesSequence Sequence(int index, params string[] messages) => new DynamicMessagesSequence
                    {
                        DynamicMessage = string.Join("\n", messages), GameNumber = gameNumber, IndexOnTable = index,
                        Room = Rooms.PokerStars, SideSoftware = SideSoftware.StarsCaption, TableHwnd = table.TableHwnd
                    };

                    table.HandleDynamicMsg(Sequence(1, start));
                    Assert.Null(asked.GameType);

                    table.GetHandFromMessageProvider(SideSoftware.StarsCaption).GetWindowTitle = x => "Alpha II - $0.05/$0.10 USD - No Limit Hold'em - Logged In as Hero";
                    table.HandleDynamicMsg(Sequence(2, start, string.Join(f, "Action", gameNumber, "Ann", "4", "30")));
                    Assert.True(asked.GameType.IsCash);
                    Assert.False(table.IsHudCreated);
                }
                finally
                {
                    HudDataHelper.ProfileForGametypeProvider = profiles;
                }
            }
        }

        /// <summary>
        /// The HUD menu offers the table's last hands only when one of them is worth a look: a
        /// showdown, an action above four big blinds or a second action other than a bet.
        /// </summary>
        [Fact]
        public void HudMenu_OffersTheLastHands_OnlyWithAnInterestingHandOnTheTable()
        {
            var hwnd = new IntPtr(4444);
            var table = new TableHands();
            IHandsOnTableProvider previous = Workflow.Get<IHandsOnTableProvider>();
            Workflow.RegisterInstance<IHandsOnTableProvider>(table);
            try
            {
                var menu = new HudMenuViewModel(new GameTypeOption(), 0, null, hwnd);
                Assert.False(menu.ShowLastHandsCommand.CanExecute(null));

                table.Hands[hwnd] = new List<Hand> { HandParsingTests.Process(Walk) };
                Assert.False(menu.ShowLastHandsCommand.CanExecute(null));

                table.Hands[hwnd].Add(HandParsingTests.Process(Cash(200000000201)));
                Assert.True(menu.ShowLastHandsCommand.CanExecute(null));
            }
            finally
            {
                Workflow.RegisterInstance(previous);
            }
        }

        /// <summary>
        /// A side software's indicator is on once it sends a hand, stays on while the hero's
        /// auto-imported hands are ones it sent, and goes off at a hero's hand it did not send.
        /// </summary>
        [Fact]
        public void HelperIndicator_IsActiveWhileTheHerosImportedHandsWereSentLive()
        {
            using var db = new TestDatabase();
            List<string> watched = ConfigAutoImport.I.HandHistoryDirectories;
            ConfigAutoImport.I.HandHistoryDirectories = new List<string>();
            var worker = new AutoImportWorker();
            try
            {
                var indicator = new ActionHelperIndicatorViewModel(SideSoftware.StarsHelper, worker);
                Hand sent = HandParsingTests.Process(Cash(200000000301));
                Hand notSent = HandParsingTests.Process(Cash(200000000302));

                indicator.OnDynamicMessagesSequenceProcessed(new DynamicHandData(sent.GameNumber, Rooms.PokerStars, new IntPtr(4545), SideSoftware.StarsHelper));
                Assert.True(indicator.IsActive);

                indicator.OnHandAutoImported(sent);
                Assert.True(indicator.IsActive);
                Assert.True(indicator.IsHandsAutoImporting);

                indicator.OnHandAutoImported(notSent);
                Assert.False(indicator.IsActive);
            }
            finally
            {
                worker.Stop();
                ConfigAutoImport.I.HandHistoryDirectories = watched;
            }
        }

        /// <summary>
        /// A folder added on the automatic import's settings page (through the folder dialog) and
        /// saved is watched by the running worker at once: a hand written there is imported.
        /// </summary>
        [Fact]
        public void AutoImportPage_TheSavedFolderIsWatchedWithoutARestart()
        {
            using var db = new TestDatabase();
            string folder = Directory.CreateTempSubdirectory("zenrevex_hh_").FullName, configDirectory = SingleFileObject<ConfigAutoImport>.Directory;
            SingleFileObject<ConfigAutoImport>.Directory = folder + "_config";
            List<string> watched = ConfigAutoImport.I.HandHistoryDirectories;
            ConfigAutoImport.I.HandHistoryDirectories = new List<string>();
            Common.IFileDialogs dialogs = Workflow.Get<Common.IFileDialogs>();
            Workflow.RegisterInstance<Common.IFileDialogs>(new ChosenFolder(folder));
            var imported = new System.Collections.Concurrent.BlockingCollection<Hand>();
            var token = Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(imported.Add, true);
            var worker = new AutoImportWorker();
            try
            {
                var page = ConfigPageViewModel.Create(typeof(ConfigAutoImport));
                ((ConfigAutoImportViewModel)page.ViewModel).AddDirectoryCommand.Execute(null);
                page.Save();

                File.WriteAllText(Path.Combine(folder, "HH20200601 Alpha II.txt"), Cash(200000000401) + "\r\n\r\n");
                Assert.True(imported.TryTake(out Hand hand, 20000));
                Assert.Equal(200000000401, hand.GameNumber);
            }
            finally
            {
                worker.Stop();
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(token);
                Workflow.RegisterInstance(dialogs);
                ConfigAutoImport.I.HandHistoryDirectories = watched;
                Directory.Delete(SingleFileObject<ConfigAutoImport>.Directory, true);
                SingleFileObject<ConfigAutoImport>.Directory = configDirectory;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The HUD profile picked for cash games on the game types page (as the profile search
        /// dialog, a WPF window, picks it) and saved is the one the HUD data of a cash hand takes.
        /// </summary>
        [Fact]
        public void GameTypesPage_TheHudProfileSavedForCashGames_IsTheOneHudDataTakes()
        {
            using (new TestDatabase())
            {
                List<GameTypeOption> gameTypes = ConfigGameTypes.I.GameTypes;
                string configDirectory = SingleFileObject<ConfigGameTypes>.Directory;
                SingleFileObject<ConfigGameTypes>.Directory = Directory.CreateTempSubdirectory("zenrevex_config_").FullName;
                try
                {
                    var page = ConfigPageViewModel.Create(typeof(ConfigGameTypes));
                    var cash = ((ConfigGameTypesViewModel)page.ViewModel).GameTypes.Items[0];
                    cash.HudProfile.Entity = new ZenreVex.Common.MultiEntityViewModel<HudProfile>(Profile);
                    page.Save();

                    Hand start = HandHelper.GetHandInInitialStateProcessed(HandParsingTests.Process(Cash(200000000501)), null);
                    Assert.Same(Profile, HudDataHelper.GetHudDataOnHandStart(start, HandSources.AutoImport, null, Common.LogSessions.Hud).HudProfile);
                }
                finally
                {
                    Directory.Delete(SingleFileObject<ConfigGameTypes>.Directory, true);
                    SingleFileObject<ConfigGameTypes>.Directory = configDirectory;
                    ConfigGameTypes.I.GameTypes = gameTypes;
                }
            }
        }

        private class ChosenFolder : Common.IFileDialogs
        {
            private readonly string folder;

            public ChosenFolder(string folder) => this.folder = folder;

            public string ChooseDirectory() => folder;

            public List<string> ChooseFiles(bool multiselect, string filterString) => null;
        }

        private static readonly string Walk = string.Join("\r\n",
            "PokerStars Hand #200000000202: Hold'em No Limit ($0.05/$0.10 USD) - 2020/06/01 07:00:00 ET",
            "Table 'Alpha II' 6-max Seat #1 is the button",
            "Seat 1: Ann ($10 in chips)", "Seat 4: Hero ($10 in chips)",
            "Ann: posts small blind $0.05", "Hero: posts big blind $0.10",
            "*** HOLE CARDS ***", "Dealt to Hero [Ah Kd]",
            "Ann: folds ", "Uncalled bet ($0.05) returned to Hero", "Hero collected $0.10 from pot",
            "*** SUMMARY ***", "Total pot $0.10 | Rake $0", "Seat 4: Hero (big blind) collected ($0.10)") + "\r\n";

        private class TableHands : IHandsOnTableProvider
        {
            public readonly Dictionary<IntPtr, List<Hand>> Hands = new Dictionary<IntPtr, List<Hand>>();

            public IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd) => Hands.TryGetValue(tableHwnd, out List<Hand> hands) ? hands : null;
        }

        private class AskedProfiles : IProfileForGametypeProvider
        {
            public GameType GameType;

            public HudProfile GetHudProfile(GameType gameType)
            {
                GameType = gameType;
                return null;
            }

            public PopupProfile GetPopupProfile(GameType gameType) => null;
        }

        private static HudData AfterOpen(string hh)
        {
            Hand hand = HandHelper.GetPartialHandProcessed(HandParsingTests.Process(hh), 0, Streets.Preflop, null);
            hand.TableHwnd = new IntPtr(4242);
            return HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, null, Common.LogSessions.Hud);
        }

        internal static void ImportAndBuild(params string[] hands)
        {
            ImportHelper.ImportLightFromHh(hands, CancellationToken.None, null, DateTime.MinValue);
            IUnbuiltHandsProvider unbuilt = Workflow.Get<IUnbuiltHandsProvider>();
            using (var observer = new BuildStatsWorkerObserver(unbuilt.GetUnbuiltHandsCount()))
                ImportHelper.BuildStats(unbuilt.GetUnbuiltHands(), CancellationToken.None, observer);
        }

        private static Filter NewFilter(int id, params ActionInFilter[] preflopActions)
        {
            return new Filter { Id = id, Name = "Filter " + id, Streets = { new StreetFilterOptions { Street = Streets.Preflop, ActionRows = { new ActionRow { Actions = preflopActions.ToList() } } } } };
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
        /// A new database of the program's type as the main database, with the filters and
        /// profiles above and the services the HUD and the import use; on Dispose the services
        /// registered before and the first game type's HUD profile are restored.
        /// </summary>
        /// <summary>
        /// One set for all the tests, as the program has one: HudDataHelper and the statistics
        /// builders keep the services they first find.
        /// </summary>
        private static class Services
        {
            public static readonly IRegHelper RegHelper = new RegHelper_EveryoneFish();
            public static readonly Common.Repository<Filter> Filters = NewRepository(OpenRaise, CallVsRaise, OpenByOpener);
            public static readonly Common.Repository<FilterGroup> FilterGroups = NewRepository<FilterGroup>();
            public static readonly Common.Repository<HudProfile> Profiles = NewRepository(Profile);
            public static readonly PlayersBaseStatsRepository BaseStats = new PlayersBaseStatsRepository();
            public static readonly FilterCheckProxyProvider FilterCheckProxies = new FilterCheckProxyProvider();
            public static readonly PreparedFiltersRepository PreparedFilters = new PreparedFiltersRepository();
            public static readonly UnbuiltHandsProvider Unbuilt = new UnbuiltHandsProvider();
            public static readonly ImportStateProvider ImportState = new ImportStateProvider();
            public static readonly HudProfileProxyProvider HudProfileProxies = new HudProfileProxyProvider(FilterCheckProxies);
            public static readonly PsdCache PsdCache = new PsdCache();
            public static readonly ProfileForGametypeProvider ProfileForGametype = new ProfileForGametypeProvider();
        }

        internal sealed class TestDatabase : IDisposable, IConnectionProvider
        {
            private readonly IConnectionProvider previous = ConnectionProvider.IConnectionProvider;
            private readonly int hudProfileId = ConfigGameTypes.I.GameTypes[0].HudProfileId;
            private readonly List<Action> restore = new List<Action>();

            public TestDatabase()
            {
                new LicenseModule().Initialize();
                Register<IRegHelper>(Services.RegHelper);
                Register(Services.Filters);
                Register(Services.FilterGroups);
                Register(Services.Profiles);
                Register(Services.BaseStats);
                Register(Services.FilterCheckProxies);
                if (Workflow.Get<PreparedFiltersRepository>() == null)
                    Register(Services.PreparedFilters);
                Register<IUnbuiltHandsProvider>(Services.Unbuilt);
                Register(Services.ImportState);
                Register(Services.HudProfileProxies);
                Register(Services.PsdCache);
                Register<IProfileForGametypeProvider>(Services.ProfileForGametype);
                FiltersChanged();

                Server = ConfigDbServer.I.ServerConnection;
                Name = $"zenrevex_test_hud_{Guid.NewGuid():N}".Substring(0, 40);
                DatabaseService.CreateDatabase(Server, Name);
                ConnectionProvider.IConnectionProvider = this;
            }

            public ServerConnection Server { get; }
            public string Name { get; }
            ServerConnection IConnectionProvider.ServerConnection => Server;
            string IConnectionProvider.DatabaseName => Name;

            /// <summary>
            /// The statistics builders keep the filters they found until filters change.
            /// </summary>
            private static void FiltersChanged()
            {
                Workflow.EventAggregator.GetEvent<Common.MultiEntitySaved<Filter>>().Publish(OpenRaise);
                Workflow.EventAggregator.GetEvent<Common.MultiEntitySaved<FilterGroup>>().Publish(new FilterGroup());
            }

            private void Register<T>(T instance)
            {
                T before = Workflow.Get<T>();
                restore.Add(() => Workflow.RegisterInstance(before));
                Workflow.RegisterInstance(instance);
            }

            public void Dispose()
            {
                ConfigGameTypes.I.GameTypes[0].HudProfileId = hudProfileId;
                Services.PsdCache.FlushAllItems();
                restore.ForEach(x => x());
                FiltersChanged();
                ConnectionProvider.IConnectionProvider = previous;
                PgDatabaseHelper.DropDatabase(Server, Name);
            }
        }
    }
}
