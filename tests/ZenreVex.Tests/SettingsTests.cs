/*
 * Settings tests and range-research tests that touch files, a database and process-wide static
 * state. Each settings type is filled with distinct values, edited through its page's view model,
 * saved by the window's OK command and loaded back from a temporary folder per test. Statics that
 * point at folders or registered instances are swapped and put back through the restore list in
 * Dispose. The range-research class creates a fresh database for each test, brings its schema up
 * to date and drops it afterwards. Both classes share one collection that never runs alongside
 * others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common;
using ProtoBuf;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The settings window's pages: each settings object marked [Config] is edited by the view
    /// model its [ViewModel] names and saved on OK into its file under a temporary folder.
    /// </summary>
    [Collection(nameof(SettingsTests))]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "zv_settings_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Undo actions, run in Dispose in the order they were added.
        /// </summary>
        private readonly List<Action> restore = new List<Action>();

        public void Dispose()
        {
            restore.ForEach(x => x());
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }

        private void UseTemporaryDirectory(Type configType)
        {
            // Directory is a static field of the closed generic SingleFileObject<configType>. Each
            // config type has its own copy, so each one must be redirected separately.
            var field = typeof(SingleFileObject<>).MakeGenericType(configType).GetField("Directory");
            var previous = field.GetValue(null);
            field.SetValue(null, directory);
            // The old value is put back afterwards; otherwise later tests would read and write in
            // a deleted folder.
            restore.Add(() => field.SetValue(null, previous));
        }

        /// <summary>
        /// Only public instance fields marked ProtoMember and of primitive or string type are
        /// compared. Lists and nested objects are left out.
        /// </summary>
        private static IEnumerable<FieldInfo> StoredFields(Type type) => type.GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.IsDefined(typeof(ProtoMemberAttribute), false) && (x.FieldType.IsPrimitive || x.FieldType == typeof(string)));

        /// <summary>
        /// Load is called on a fresh instance, and its return value is the settings read from the
        /// file.
        /// </summary>
        private static object Load(Type type) => type.GetMethod("Load").Invoke(Activator.CreateInstance(type), null);

        /// <summary>
        /// A value for every stored field that differs from its default and from the other
        /// fields' values, so a value read into one setting and written into another shows.
        /// </summary>
        private static void FillWithOwnValues(object model)
        {
            // i rises for every stored field, so each value differs per field. For example, a
            // numeric third field gets 103 and a string third field gets "#FF000013".
            int i = 0;
            foreach (var field in StoredFields(model.GetType()))
            {
                i++;
                // A bool can only flip, so it differs from its default but not from other bools.
                if (field.FieldType == typeof(bool))
                    field.SetValue(model, !(bool)field.GetValue(model));
                else if (field.FieldType == typeof(string))
                    field.SetValue(model, "#FF0000" + (10 + i));
                else
                    field.SetValue(model, Convert.ChangeType(100 + i, field.FieldType));
            }
        }

        private static byte[] Bytes(object settings)
        {
            var stream = new MemoryStream();
            // Comparing the protobuf bytes covers every serialized member, including those
            // StoredFields leaves out.
            Serializer.NonGeneric.Serialize(stream, settings);
            return stream.ToArray();
        }

        private static void AssertSameStoredFields(object expected, object actual)
        {
            foreach (var field in StoredFields(expected.GetType()))
                Assert.True(Equals(field.GetValue(expected), field.GetValue(actual)), field.Name);
        }

        [Theory]
        [InlineData(typeof(ConfigLogging))]
        [InlineData(typeof(ConfigStatsPopupGeneral))]
        [InlineData(typeof(ConfigReplayer))]
        [InlineData(typeof(ConfigNotes))]
        [InlineData(typeof(ConfigHudGeneral))]
        [InlineData(typeof(ConfigStatsBuilding))]
        [InlineData(typeof(ConfigPreflopDiagram))]
        public void Page_ShowsItsSettings_OkSavesThemIntoTheirFile_ResetShowsTheDefaults(Type configType)
        {
            UseTemporaryDirectory(configType);
            var model = Activator.CreateInstance(configType);
            FillWithOwnValues(model);
            var expected = Activator.CreateInstance(configType);
            // The two instances are filled alike. expected is never edited, so any change the page
            // makes to model shows up in the comparison.
            FillWithOwnValues(expected);

            var page = ConfigPageViewModel.Create(configType, model);
            // OK saves every page. The model must come out unchanged, and the file must hold the
            // same bytes as expected.
            new ConfigWindowViewModel(new[] { page }).OkCommand.Execute(null);

            AssertSameStoredFields(expected, model);
            Assert.Equal(Bytes(expected), Bytes(Load(configType)));

            // Reset shows the defaults of what the page edits; the rest keeps its values.
            page.ResetToDefaultCommand.Execute(null);
            // Saving after the reset writes the defaults the page now shows into the file.
            page.Save();
            var defaults = Activator.CreateInstance(configType);
            var loaded = Load(configType);
            foreach (var field in StoredFields(configType))
            {
                // A generic ConfigViewModel page shows every field. A dedicated view model shows
                // only the fields it has a property for, and the other fields must keep their
                // filled values.
                bool isShown = page.ViewModel is ConfigViewModel || page.ViewModel.GetType().GetProperty(field.Name) != null;
                Assert.True(Equals(field.GetValue(isShown ? defaults : expected), field.GetValue(loaded)), field.Name);
            }
        }

        [Fact]
        public void Badge_ShowsItsSettingsAndGivesThemBack_APickedBackgroundIsKept()
        {
            var badge = new Badge { Id = 7, Name = "Whale", Text = "W", ImageFileName = "whale.png", Background = "#FF102030", StatisticalExpression = new StatisticalExpression { Value = "1 > 0" } };
            badge.Border.EdgeValue = 2;

            var vm = new BadgeViewModel(badge);
            var copy = vm.GetModel(new Badge());
            // IsText is true because Text holds text that is not blank.
            Assert.Equal(("Whale", "W", "whale.png", "#FF102030", "1 > 0", 2.0, true),
                (copy.Name, copy.Text, copy.ImageFileName, copy.Background, copy.StatisticalExpression.Value, copy.Border.EdgeValue, copy.IsText));
            // The picker starts from the badge's stored background.
            Assert.Equal("#FF102030", vm.BackgroundPicker.SelectedColor);

            vm.BackgroundPicker.SelectedColor = "Gold";
            // Blank text turns IsText off, and the colour picked in BackgroundPicker replaces the
            // stored one.
            vm.Text = " ";
            copy = vm.GetModel(new Badge());
            Assert.Equal(("Gold", false), (copy.Background, copy.IsText));
        }

        /// <summary>
        /// Text typed into a number box of the HUD page leaves that setting as it was; OK still
        /// saves the page's other values and the pages after it.
        /// </summary>
        [Fact]
        public void Ok_KeepsAValueThatDoesNotConvert_AndSavesTheOtherPages()
        {
            UseTemporaryDirectory(typeof(ConfigHudGeneral));
            UseTemporaryDirectory(typeof(ConfigLogging));
            var hudPage = ConfigPageViewModel.Create(typeof(ConfigHudGeneral), new ConfigHudGeneral { HudAreaGapX = 3 });
            var hudFields = (ConfigViewModel)hudPage.ViewModel;
            // The generic page is indexed by setting name and takes text. "wide" does not convert,
            // so HudAreaGapX keeps 3, while "2.5" is stored as 2.5.
            hudFields["HudAreaGapX"] = "wide";
            hudFields["HudAreaGapY"] = "2.5";
            var logging = new ConfigLogging();
            FillWithOwnValues(logging);
            var expected = new ConfigLogging();
            FillWithOwnValues(expected);

            // The HUD page comes first, so the logging file shows whether OK carries on past the
            // page with the bad value.
            new ConfigWindowViewModel(new[] { hudPage, ConfigPageViewModel.Create(typeof(ConfigLogging), logging) }).OkCommand.Execute(null);

            var hud = new ConfigHudGeneral().Load();
            Assert.Equal((3.0, 2.5), (hud.HudAreaGapX, hud.HudAreaGapY));
            Assert.Equal(Bytes(expected), Bytes(Load(typeof(ConfigLogging))));
        }

        /// <summary>
        /// The aliases tab: an alias added there is stored when the window saves, before it has
        /// players.
        /// </summary>
        [Fact]
        public void Aliases_AnAliasAddedOnTheTabIsStoredWhenSaved()
        {
            string previousRoot = Directories.Root;
            Directories.Root = directory;
            // Directories.Root is static. It points at the test folder for the test and is put
            // back in Dispose.
            restore.Add(() => Directories.Root = previousRoot);
            var page = new ConfigPlayerAliasesViewModel();

            page.AddAliasCommand.Execute(null);
            page.Save();

            // The repository made afterwards reads the same root and must hold exactly the one
            // alias.
            Assert.Equal(page.Aliases.Single().Model.Id, new Repository<PlayerAlias>().ListObjects.Single().Id);
        }

        [Fact]
        public void BoardGroups_MoveBetweenTheAvailableGroupsAndEachStreet()
        {
            UseTemporaryDirectory(typeof(ConfigBoardGroups));
            // The groups are stored as .fgr files under the test folder, with a Bin folder beside
            // them.
            var groups = new Repository<FilterGroup>(new SaveLoadObjectProto(), Path.Combine(directory, "FilterGroups"), ".fgr", Path.Combine(directory, "Bin"));
            var paired = new FilterGroup { Id = 11, Name = "Paired board" };
            var monotone = new FilterGroup { Id = 12, Name = "Monotone" };
            groups.AddObject(paired);
            groups.AddObject(monotone);
            var previous = Workflow.Get<Repository<FilterGroup>>();
            Workflow.RegisterInstance(groups);
            // Registering this repository makes the page list these two groups. The instance
            // registered before is put back afterwards.
            restore.Add(() => Workflow.RegisterInstance(previous));

            // An id whose group was deleted is dropped.
            var model = new ConfigBoardGroups { FlopGroups = new List<int> { 11, 99 } };
            var page = ConfigPageViewModel.Create(typeof(ConfigBoardGroups), model);
            var vm = (ConfigBoardGroupsViewModel)page.ViewModel;
            Assert.Equal(new[] { "Paired board", "Monotone" }, vm.AvailableGroups.Items.Select(x => x.Name));
            Assert.Equal(new[] { 11 }, vm.FlopGroups.Items.Select(x => x.Model.Id));

            var pairedItem = vm.AvailableGroups.Items[0];
            var monotoneItem = vm.AvailableGroups.Items[1];
            // A group already in the flop list cannot be added to it again.
            Assert.False(vm.FlopGroups.AddCommand.CanExecute(pairedItem));
            vm.FlopGroups.AddCommand.Execute(monotoneItem);
            vm.TurnGroups.AddCommand.Execute(monotoneItem);
            // After monotone is added to flop and turn and paired is removed from flop, the saved
            // lists are flop {12}, turn {12} and an empty river.
            vm.FlopGroups.RemoveCommand.Execute(vm.FlopGroups.Items[0]);
            page.Save();

            var loaded = new ConfigBoardGroups().Load();
            Assert.Equal(new[] { 12 }, loaded.FlopGroups);
            Assert.Equal(new[] { 12 }, loaded.TurnGroups);
            Assert.Empty(loaded.RiverGroups);
            // Adding a group to a street does not take it out of the available list.
            Assert.Equal(2, vm.AvailableGroups.Items.Count);
        }
    }

    /// <summary>
    /// Range research over the players of a PostgreSQL database of the test's own (ConfigDbServer's
    /// server), dropped after.
    /// </summary>
    [Collection(nameof(SettingsTests))]
    public class RangeResearchTests : IDisposable
    {
        private readonly ServerConnection server = ConfigDbServer.I.ServerConnection;
        /// <summary>
        /// The prefix is 20 characters long, so cutting to 40 keeps 20 hex digits of the guid. The
        /// other test also uses this name to find and delete its temp folders.
        /// </summary>
        private readonly string databaseName = $"zenrevex_test_range_{Guid.NewGuid():N}".Substring(0, 40);
        /// <summary>
        /// Captured before the constructor replaces the global provider, and put back in Dispose.
        /// </summary>
        private readonly IConnectionProvider previousConnection = ConnectionProvider.IConnectionProvider;

        public RangeResearchTests()
        {
            DatabaseService.CreateDatabase(server, databaseName);
            ConnectionProvider.IConnectionProvider = new Connection(server, databaseName);
            // UpdateDatabase takes no database argument, so it must run after the provider points
            // at the new database.
            DatabaseService.UpdateDatabase();
        }

        public void Dispose()
        {
            ConnectionProvider.IConnectionProvider = previousConnection;
            // The global provider is put back before the test database is dropped.
            PgDatabaseHelper.DropDatabase(server, databaseName);
        }

        private sealed class Connection : IConnectionProvider
        {
            public Connection(ServerConnection serverConnection, string name)
            {
                ServerConnection = serverConnection;
                DatabaseName = name;
            }

            public ServerConnection ServerConnection { get; }
            public string DatabaseName { get; }
        }

        /// <summary>
        /// A player of the players table (VPIP 10 of 20 hands is 50 %) with his statistics of game
        /// type 1: filter 7 hit cases of hands.
        /// </summary>
        private static void AddPlayer(PsdCache statistics, InsertPlayersCash players, string nickname, int vpipCases, int hands, int cases)
        {
            // VpipOpps is fixed at 20, so vpipCases / 20 is the VPIP: 10 of 20 is 50 %.
            var player = new Player { Room = Rooms.PokerStars, Nickname = nickname, BaseStats = new BaseStats { Hands = hands, VpipCases = vpipCases, VpipOpps = 20, PfrCases = 1, LimpOpps = 20 } };
            players.Add(player);
            GameTypeStatData data = statistics.GetItem(player.NicknameRoom).GetGameTypeDateOrCreate(1);
            data.HandsCount = hands;
            // Filter 7 gets `cases` hits out of `hands` opportunities, and these are summed in the
            // report.
            data.FiltersData[7] = new StatData { Cases = cases, Opportunities = hands };
        }

        [Fact]
        public void RangeReport_BuiltOverThePlayersOfTheDatabase_IsKeptInTheReportsTableAndLoadsBack()
        {
            var statistics = new PsdCache();
            var players = new InsertPlayersCash();
            // VPIP 12/20 = 60 % and 16/20 = 80 % fall inside the report's 40–100 range below; 3/20
            // = 15 % does not.
            AddPlayer(statistics, players, "loose", 12, 300, 30);
            AddPlayer(statistics, players, "looser", 16, 200, 50);
            AddPlayer(statistics, players, "tight", 3, 900, 10);
            players.Execute();
            // Players are inserted and statistics flushed before the module starts, so the builder
            // reads them from the database.
            statistics.FlushAllItems();
            Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            new RangeResearchModule().Init();
            var db = Workflow.Get<IRangeResearchDbService>();

            var profiles = Workflow.Get<Repository<PopupProfile>>();
            // Popup profiles are stored under a temp folder named after the database while the
            // report is built. The registered repository is put back in finally.
            Workflow.RegisterInstance(new Repository<PopupProfile>(new SaveLoadObjectProto(), Path.Combine(Path.GetTempPath(), databaseName), ".pop", Path.GetTempPath()));
            try
            {
                var vm = new RangeReportViewModel(new RangeReport { Id = 5, Name = "Loose", IsFish = true, BaseStatsRange = new BaseStatsRange { VpipRange = new Range(40, 100) }, Expression = new StatisticalExpression() });
                Assert.False(vm.HasReportResult);

                // What the view model's build command does (the command itself needs WPF).
                RangeReport report = vm.GetModel();
                // The observer is given 3 as the total, and this number shows in the saved
                // progress text.
                var observer = new RangeReportBuildObserver(3);
                var result = new RangeReportResult { Data = new RangeReportBuilder(observer).BuildReportAsync(report, CancellationToken.None).Result };
                result.Header = new RangeReportResultHeader(report, result.Data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers);
                db.SaveReport(result);

                var reopened = new RangeReportViewModel(report);
                Assert.True(reopened.HasReportResult);
                // 2 players found of the 3 processed.
                Assert.StartsWith("2/3 ", reopened.BuildProgressResult);
                Assert.Equal((true, 40.0), (reopened.IsFish, reopened.GetModel().BaseStatsRange.VpipRange.Left));
            }
            finally
            {
                Workflow.RegisterInstance(profiles);
            }
            var loaded = db.GetReportData(5, 1, null);
            Assert.Equal(new[] { "loose", "looser" }, loaded.FoundPlayers.Select(x => x.Nickname).OrderBy(x => x));
            // Hands add up as 300 + 200 = 500, and filter 7 cases as 30 + 50 = 80.
            Assert.Equal((500, 80), (loaded.Data.HandsCount, loaded.Data.FiltersData[7].Cases));

            db.DeleteReport(5);
            // Deleting the report removes its stored data too.
            Assert.False(db.HasData(5));
        }

        /// <summary>
        /// The range research window's New button: the report its tree's create command makes is
        /// shown and selected there (and opens in its view model with an empty expression), shown
        /// in every other open tree of reports, and not in the tree of a window closed before.
        /// </summary>
        [Fact]
        public void NewRangeReport_IsShownAndSelectedInTheOpenTreesAndOpensInItsViewModel()
        {
            new RangeResearchModule().Init();
            string previousRoot = Directories.Root;
            // Root points at a temp folder named after the database, which finally deletes again.
            Directories.Root = Path.Combine(Path.GetTempPath(), databaseName);
            var profiles = Workflow.Get<Repository<PopupProfile>>();
            try
            {
                new ModelModule().Initialize();
                var window = new RangeResearchWindowViewModel();
                var other = new RangeResearchWindowViewModel();
                var closed = new RangeResearchWindowViewModel();
                // The closed window's tree must not receive the report created afterwards.
                closed.ReportsTree.OnParentWindowClosing();

                window.ReportsTree.CreateEntityCommand.Execute(window.ReportsTree);

                var item = Assert.IsType<MultiEntityTreeItem<RangeReport>>(Assert.Single(window.ReportsTree.Children));
                Assert.Same(item, window.ReportsTree.SelectedItem);
                RangeReportViewModel vm = window.EntitiesPool.SelectedItem;
                Assert.Equal((item.Entity.Name, string.Empty, false), (vm.Name, vm.GetModel().Expression.Value, vm.HasReportResult));
                // The other open window holds the same entity instance, not an equal one.
                Assert.Same(item.Entity, Assert.IsType<MultiEntityTreeItem<RangeReport>>(Assert.Single(other.ReportsTree.Children)).Entity);
                Assert.Empty(closed.ReportsTree.Children);
            }
            finally
            {
                Workflow.RegisterInstance(profiles);
                Directories.Root = previousRoot;
                // Deletes every temp folder whose name starts with the database name.
                foreach (string dir in Directory.GetDirectories(Path.GetTempPath(), databaseName + "*"))
                    Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// Both test classes join this collection because they change process-wide statics.
    /// DisableParallelization keeps it from running alongside any other collection.
    /// </summary>
    [CollectionDefinition(nameof(SettingsTests), DisableParallelization = true)]
    public class SettingsTestsCollection
    {
    }
}
