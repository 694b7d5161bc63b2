/*
 * Tests for the HUD/popup editor's mass clone and for the rooms choice in display options.
 * EditorTests check, with no files involved, how MassCloneDialogResult builds clone names and when
 * the dialog window may confirm. They also check how DisplayOptionsViewModel turns a room
 * selection into an including or excluding list. MassCloneTests point Directories.Root at a fresh
 * temporary folder and register a filter Repository and Factory with Workflow. They then build an
 * "Open" filter and check that MassCloneHelper saves clones with the requested position, stack and
 * display conditions while the source filter stays unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using Xunit;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Rules the HUD/popup editor rests on that run without WPF: how mass clone names its clones,
    /// and how a range edited in the display options records undo and tracks its default.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Naming by parameters appends the player position, the villain position and the stack
        /// range to the source name, with "bb" because IsStacksizeInBB is set. A PlayersCount of
        /// [2; 10] adds nothing to the name.
        /// </summary>
        [Fact]
        public void MassCloneNamesClonesByParametersOrByCustomRules()
        {
            var byParameters = new MassCloneDialogResult
            {
                CloneByParameters = true,
                PlayerPosition = Positions.BTN,
                VillainPosition = Positions.BB,
                EffStackOnFirstActionRange = new Range(10, 20),
                IsStacksizeInBB = true,
                PlayersCount = new Range(2, 10),
            };
            Assert.Equal("Open BTN vs BB, stack [10; 20]bb", byParameters.GetNewFilterName("Open"));

            // Any position and the default ranges restrict nothing, so the name stays.
            byParameters.PlayerPosition = Positions.None;
            byParameters.VillainPosition = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
                                           | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            byParameters.EffStackOnFirstActionRange = Range.ZeroToInf;
            Assert.Equal("Open", byParameters.GetNewFilterName("Open"));

            // "Open BTN" becomes "Open CO" by the replacement, then gets "A " in front and " v2"
            // behind.
            var custom = new MassCloneDialogResult
            {
                CloneByCustomFilter = true,
                Prefix = "A ",
                SubstringToReplace = "BTN",
                ReplaceStringValue = "CO",
                Suffix = " v2",
            };
            Assert.Equal("A Open CO v2", custom.GetNewFilterName("Open BTN"));

            // With the prefix, suffix and replacement all just a space, the call throws instead of
            // returning a name. A result with neither naming mode chosen throws too.
            custom.Prefix = custom.Suffix = custom.ReplaceStringValue = " ";
            Assert.Throws<InvalidOperationException>(() => custom.GetNewFilterName("Open BTN"));
            Assert.Throws<InvalidOperationException>(() => new MassCloneDialogResult().GetNewFilterName("Open"));
        }

        /// <summary>
        /// DisplayOptionsViewModel reads the stored rooms into per-room IsSelected flags. GetModel
        /// writes back either IncludingRooms or ExcludingRooms, whichever list is shorter, and
        /// leaves the other null.
        /// </summary>
        [Fact]
        public void DisplayOptionsStoreTheShorterListOfRooms()
        {
            // The test indexes all[2], so RoomsHelper.AllRooms must hold at least three rooms.
            var all = RoomsHelper.AllRooms.ToList();
            var options = new DisplayOptions { ExcludingRooms = new[] { all[0] }.ToList() };
            var viewModel = new DisplayOptionsViewModel(options);
            Assert.False(viewModel.RoomsDialog.Rooms.First(x => x.Room == all[0]).IsSelected);

            // Untouched rooms keep what was stored.
            Assert.Equal(new[] { all[0] }, viewModel.GetModel(options).ExcludingRooms);

            // Two rooms chosen: fewer than half, so they are stored as the rooms to include.
            foreach (var room in viewModel.RoomsDialog.Rooms)
                room.IsSelected = room.Room == all[1] || room.Room == all[2];
            // GetModel is handed a fresh DisplayOptions, so the lists it returns come from the
            // current selection rather than the stored exclusion.
            var saved = viewModel.GetModel(new DisplayOptions());
            Assert.Equal(new[] { all[1], all[2] }, saved.IncludingRooms);
            Assert.Null(saved.ExcludingRooms);

            // Every room chosen is no restriction at all.
            foreach (var room in viewModel.RoomsDialog.Rooms)
                room.IsSelected = true;
            saved = viewModel.GetModel(new DisplayOptions());
            Assert.Null(saved.IncludingRooms);
            Assert.Null(saved.ExcludingRooms);
        }

        /// <summary>
        /// OkCommand stays disabled while Content.Error is set. In custom mode the error clears
        /// only once a CustomFilter template is given.
        /// </summary>
        [Fact]
        public void MassCloneDialogConfirmsOnlyNamingRulesWithATemplate()
        {
            var window = new MassCloneDialogWindowViewModel(new[] { 1, 2 }.ToList(), new MassCloneDialogResult());
            window.Content.CloneByCustomFilter = true;
            Assert.NotNull(window.Content.Error);
            Assert.False(window.OkCommand.CanExecute(null));

            // Naming rules alone are not enough: the actions come from a template filter.
            window.Content.Prefix = "3bet ";
            Assert.NotNull(window.Content.Error);
            window.Content.CustomFilter = new Filter { Name = "template" };
            Assert.Null(window.Content.Error);
            var confirmed = false;
            window.DialogSuccess += () => confirmed = true;
            // DialogSuccess is raised during Execute itself, since the flag is checked right
            // after.
            window.OkCommand.Execute(null);
            Assert.True(confirmed);
            // The prefix typed into Content reaches DialogResult; with no replacement set, "Open"
            // becomes "3bet Open".
            Assert.Equal("3bet Open", window.DialogResult.GetNewFilterName("Open"));
        }
    }

    /// <summary>
    /// Mass clone (MassCloneHelper) against the filter repository and factory the program
    /// registers, over a temporary program folder. The editor's view models that call it hold
    /// WPF values (thickness, points) and cannot be made here, so the helper is called directly.
    /// </summary>
    [Collection(nameof(MassCloneTests))]
    public class MassCloneTests : IDisposable
    {
        /// <summary>
        /// This holds every position flag at once; the clones' first actions take this value when
        /// the player's position moves to the hand options.
        /// </summary>
        private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
                                               | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// A Guid in the folder name gives each test instance its own folder, so saved filter files
        /// never mix between tests.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "zv_massclone_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore the global root for the tests that run afterwards.
        /// </summary>
        private readonly string previousRoot = Directories.Root;
        private readonly Repository<Filter> filters;
        private readonly Factory<Filter> factory;

        /// <summary>
        /// xUnit builds a new instance for each test. The root is set first, proto metadata is
        /// loaded, then the repository is registered and the factory is built on it, so filters the
        /// factory creates are found through that repository.
        /// </summary>
        public MassCloneTests()
        {
            Directory.CreateDirectory(root);
            Directories.Root = root;
            ModelModule.LoadProtoMetadata();
            filters = Workflow.RegisterInstance(new Repository<Filter>());
            factory = Workflow.RegisterInstance(new Factory<Filter>(filters));
        }

        /// <summary>
        /// After restoring the root, the folder is deleted recursively together with any sibling
        /// folder whose name begins with the same name.
        /// </summary>
        public void Dispose()
        {
            Directories.Root = previousRoot;
            foreach (var dir in Directory.GetDirectories(Path.GetDirectoryName(root), Path.GetFileName(root) + "*"))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// "Open": the player raises first preflop, a villain calls.
        /// </summary>
        private Filter CreateOpenFilter(string name = "Open")
        {
            // The player raises from UTG and the villain calls from BB; later tests look for these
            // two positions to tell the source from its clones.
            var filter = factory.CreateObject(name);
            filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(new ActionRow
            {
                Actions =
                {
                    new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true, Positions = Positions.UTG },
                    new ActionInFilter { Type = ActionTypes.Call, Positions = Positions.BB },
                },
            });
            // The source is saved, so it is in the repository before any clone is made from it.
            filter.SaveEntity();
            return filter;
        }

        [Fact]
        public void CloneByPositionMakesOneSavedFilterPerPosition()
        {
            var open = CreateOpenFilter();
            var positions = new[] { Positions.CO, Positions.BTN, Positions.SB };

            // Each position gets a new helper, because one helper hands back the same clone when
            // asked again for the same source.
            var clones = positions.Select(position => new MassCloneHelper().CloneFilter(open, new MassCloneDialogResult
            {
                CloneByParameters = true,
                PlayerPosition = position,
                VillainPosition = Positions.BB | Positions.SB,
            })).ToList();

            // Three distinct ids show that one new filter is created per position.
            Assert.Equal(3, clones.Select(x => x.Id).Distinct().Count());
            for (var i = 0; i < positions.Length; i++)
            {
                // PlayersPosition holds the position's flag value converted to double.
                Assert.Equal((double)positions[i], clones[i].HandOptions[HandOptionParameters.PlayersPosition]);
                // The position moves to the hand options: the player's own actions allow any
                // position, the villain's take the villain positions.
                var actions = clones[i].GetAllActions(Streets.Preflop).ToList();
                Assert.Equal(AllPositions, actions[0].Positions);
                Assert.Equal(Positions.BB | Positions.SB, actions[1].Positions);
                // GetById returns the very clone object and its file exists, so CloneFilter both
                // registers and saves each clone.
                Assert.Same(clones[i], filters.GetById(clones[i].Id));
                Assert.True(File.Exists(filters.GetFilePath(clones[i])));
            }

            // The source keeps no position hand option and its raise stays at UTG; cloning works
            // on a copy.
            Assert.False(open.HandOptions.ContainsKey(HandOptionParameters.PlayersPosition));
            Assert.Equal(Positions.UTG, open.GetAllActions(Streets.Preflop).First().Positions);
        }

        /// <summary>
        /// Only closed bounds are written. In the second row the left bound 0 adds no key, and in
        /// the third row the infinite right bound adds none. inBB picks the Bb keys and amongVpiped
        /// picks the AmongVpiped key; otherwise the plain EffStackOnFirstAction keys are used.
        /// </summary>
        [Theory]
        [InlineData(10, 20, true, false, ActionParameters.EffStackBbOnFirstAction, ActionParameters.EffStackBbOnFirstActionRight)]
        [InlineData(0, 50, false, true, null, ActionParameters.EffStackOnFirstActionAmongVpipedRight)]
        [InlineData(5, double.PositiveInfinity, false, false, ActionParameters.EffStackOnFirstAction, null)]
        public void CloneByStackSetsOnlyTheClosedBoundsOfThePlayersFirstAction(double left, double right, bool inBB, bool amongVpiped,
            ActionParameters? leftKey, ActionParameters? rightKey)
        {
            // Both positions are None and the players count is [2; 10], so nothing reaches the
            // hand options, as the empty HandOptions check shows.
            var clone = new MassCloneHelper().CloneByCriteria(CreateOpenFilter(), Positions.None, Positions.None, new Range(left, right),
                inBB, amongVpiped, new Range(2, 10), "Open stack");

            var pars = clone.GetAllActions(Streets.Preflop).First().Pars;
            // The parameter count equals the number of expected keys, so no other parameter is
            // written to the action.
            Assert.Equal(new[] { leftKey, rightKey }.Count(x => x != null), pars.Count);
            if (leftKey != null)
                Assert.Equal(left, pars[leftKey.Value]);
            if (rightKey != null)
                Assert.Equal(right, pars[rightKey.Value]);
            // Only the first action, the player's raise, gets stack parameters; the villain's call
            // keeps none.
            Assert.Empty(clone.GetAllActions(Streets.Preflop).Last().Pars);
            Assert.Empty(clone.HandOptions);
        }

        [Fact]
        public void ImposeActionOnFilterCopiesTheTemplatesActionsRowByRow()
        {
            var filter = CreateOpenFilter();
            var template = new Filter { Name = "template" };
            template.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(new ActionRow
            {
                Actions = { new ActionInFilter { Type = ActionTypes.Bet, IsPlayersAction = true, Positions = Positions.BTN } },
            });
            template.GetOrCreateStreetOptions(Streets.Flop).ActionRows.Add(new ActionRow
            {
                Actions = { new ActionInFilter { Type = ActionTypes.Check, IsPlayersAction = true } },
            });
            // A hand option on the template is checked below to be carried over to the filter as
            // well.
            template.HandOptions[HandOptionParameters.BBLeft] = 3;

            // The filter is changed in place; the test reads the result back from the same object.
            new MassCloneHelper().ImposeActionOnFilter(filter, template);

            // The template's first action replaces the filter's first one; the filter's second
            // stays; the template's flop row is added.
            var preflop = filter.GetAllActions(Streets.Preflop).ToList();
            Assert.Equal(new[] { ActionTypes.Bet, ActionTypes.Call }, preflop.Select(x => x.Type));
            Assert.Equal(Positions.BTN, preflop[0].Positions);
            Assert.Equal(ActionTypes.Check, filter.GetAllActions(Streets.Flop).Single().Type);
            Assert.Equal(3, filter.HandOptions[HandOptionParameters.BBLeft]);

            // The filter gets copies: changing the template later leaves it as it is.
            template.GetStreetOptions(Streets.Preflop).ActionRows[0].Actions[0].Type = ActionTypes.Fold;
            // Had the filter kept the template's action objects, this would now read Fold.
            Assert.Equal(ActionTypes.Bet, filter.GetAllActions(Streets.Preflop).First().Type);
        }

        [Fact]
        public void CloneFilterReusesItsCloneAndCanOverwriteAFilterOfTheSameName()
        {
            var open = CreateOpenFilter();
            var existing = CreateOpenFilter("Open BTN");
            var dialog = new MassCloneDialogResult { CloneByParameters = true, PlayerPosition = Positions.CO };
            var helper = new MassCloneHelper();

            var clone = helper.CloneFilter(open, dialog);
            // The same helper with the same source and dialog returns the same object, so no
            // second filter is created.
            Assert.Same(clone, helper.CloneFilter(open, dialog));

            // With overwriting, the clone's content goes under the existing filter's id and the
            // clone itself is dropped; a later clone of the same source gives that filter.
            dialog = new MassCloneDialogResult { CloneByParameters = true, PlayerPosition = Positions.BTN, OverwriteExistingFiltersWithSameName = true };
            // A new helper, so the clone made above is not reused.
            helper = new MassCloneHelper();
            // The clone is named "Open BTN", the name of the filter made above, so the overwrite
            // applies; Single confirms only one filter has that name afterwards.
            helper.CloneFilter(open, dialog);
            var overwritten = filters.ListObjects.Single(x => x.Name == "Open BTN");
            Assert.Equal(existing.Id, overwritten.Id);
            Assert.Equal((double)Positions.BTN, overwritten.HandOptions[HandOptionParameters.PlayersPosition]);
            // A repeated clone of the same source now returns the overwritten filter's id.
            Assert.Equal(existing.Id, helper.CloneFilter(open, dialog).Id);
        }

        [Fact]
        public void CloneCellsMakesATableOfTheCellsOnClonedFilters()
        {
            var open = CreateOpenFilter();
            // The cells sit at columns 2 and 3 and rows 3 and 4; the third cell's ColumnSpan of 2
            // still ends at column 3.
            var cells = new[]
            {
                new StatsTableCell(2, 3, new StatCellContent<Filter>(open)),
                new StatsTableCell(3, 3, new TextCellContent("VPIP")),
                new StatsTableCell(2, 4, new StatCellContent<Filter>(open)) { ColumnSpan = 2 },
            }.ToList();
            var dialog = new MassCloneDialogResult { CloneByParameters = true, PlayerPosition = Positions.CO, ApplyDisplayConditions = true };

            var table = new MassCloneHelper().CloneCells(cells, dialog);

            // The table covers just the cells' bounding box, two columns by two rows.
            Assert.Equal(2, table.ColumnCount);
            Assert.Equal(2, table.RowCount);
            // Each cell moves by the box's top-left corner: (2,3) goes to (0,0), (3,3) to (1,0),
            // and (2,4) to (0,1).
            Assert.Equal(new[] { (0, 0), (1, 0), (0, 1) }, table.Cells.Select(x => (x.Column, x.Row)));
            var cloneIds = table.Cells.Select(x => x.Content).OfType<StatCellContent<Filter>>().Select(x => x.EntityId).Distinct().ToList();
            // Both stat cells pointed at the same source, and they share a single clone of it.
            Assert.Single(cloneIds);
            Assert.NotEqual(open.Id, cloneIds[0]);
            Assert.Equal((double)Positions.CO, filters.GetById(cloneIds[0]).HandOptions[HandOptionParameters.PlayersPosition]);
            // With ApplyDisplayConditions set, every cell, the text cell included, gets the CO
            // position in its display options.
            Assert.All(table.Cells, x => Assert.Equal(Positions.CO, x.DisplayOptions.Position));
            // The source cells are left as they were.
            Assert.Equal(open.Id, ((StatCellContent<Filter>)cells[0].Content).EntityId);
            // The source cells keep their filter id and column, so the table holds copies of them.
            Assert.Equal(2, cells[0].Column);
        }
    }

    /// <summary>
    /// This collection never runs alongside other collections, because its tests change
    /// Directories.Root and the Workflow registrations.
    /// </summary>
    [CollectionDefinition(nameof(MassCloneTests), DisableParallelization = true)]
    public class MassCloneTestsCollection
    {
    }
}
