/*
 * Drives the filter editor's view models without a window. A filter loaded into FilterViewModel
 * must come back out of GetModel with only its non-default parts, and undo and redo must follow
 * the selected tab's history. The range, action and preflop-grid view models must keep their
 * default and full flags. A second class points Directories.Root at a fresh temporary folder and
 * registers repositories in Workflow. It then runs the expression stat and badge editors through
 * MultiEntityEditorService, saving and reading back, with filters named in an expression stored by
 * their ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The filter editor's view models as FilterEditorSevice opens them: a filter is loaded
    /// into its tabs, edited and written back with GetModel; undo stays in the selected tab.
    /// </summary>
    public class FilterEditorTests
    {
        /// <summary>
        /// Builds a one-street filter: a single preflop row holding one raise by the player, whose
        /// only stored bound is a lower bet size of 2.5 big blinds. Starting from it, preflop has
        /// one non-default row and every other street and tab is at its default.
        /// </summary>
        private static Filter FilterWithPreflopRaise()
        {
            var raise = new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true };
            // Storing the bound under an InBB key is what makes the loaded action pick the
            // big-blind unit, as IsBetSizeInBB shows below.
            raise.Pars[ActionParameters.AmountInBBLeft] = 2.5;

            var filter = new Filter { Name = "PFR" };
            filter.Streets.Add(new StreetFilterOptions
            {
                Street = Streets.Preflop,
                ActionRows = new List<ActionRow> { new ActionRow { Actions = new List<ActionInFilter> { raise } } }
            });
            return filter;
        }

        [Fact]
        public void EditsInTheTabsAreWrittenBackIntoTheFilter()
        {
            var viewModel = new FilterViewModel(FilterWithPreflopRaise());

            // The loaded row plus the trailing empty row the editor always keeps.
            var preflop = viewModel.ActionTab.PreflopOptions;
            Assert.Equal(2, preflop.ActionRows.Count);
            var action = preflop.ActionRows[0].Actions.Single();
            // Raise with IsPlayersAction true maps to PlayerRaises; actions that are not the
            // player's map to the Villain members, as VillainCalls and VillainBets show further
            // down.
            Assert.Equal(FilterActionTypes.PlayerRaises, action.FilterActionType);
            Assert.True(action.IsBetSizeInBB);
            Assert.Equal(2.5, action.BetSizeRange.Left);
            // The action is non-default because of its 2.5 bound, while the preflop tab, whose
            // grid and hand options the filter leaves unset, starts default.
            Assert.False(action.IsDefault);
            Assert.True(viewModel.PreflopTab.IsDefault);

            // Each of these edits moves one part away from its default, and each one shows up in
            // GetModel below: the right bet bound, a pot bound, the button, the flop's
            // player-count cap, one grid cell and the zoom option.
            action.BetSizeRange.Right = 4;
            action.PotBeforeActionRange.Left = 10;
            action.Positions.BTN = true;
            viewModel.ActionTab.FlopOptions.StreetDetails.InitialPlayersCountRange.Right = 3;
            // Cell 0,0 is index 0 of the 169-entry PreflopRange, so deselecting it leaves 168 of
            // 169 selected and the range no longer full.
            viewModel.PreflopTab.PreflopRange.GetCell(0, 0).IsSelected = false;
            viewModel.PreflopTab.HandDetails.IsZoom = true;
            Assert.False(viewModel.PreflopTab.IsDefault);

            // GetModel writes the tabs back into a Filter; every assertion below reads that
            // result.
            var filter = viewModel.GetModel();

            // Only non-default streets are stored, and the empty row is left out.
            Assert.Equal(new[] { Streets.Preflop, Streets.Flop }, filter.Streets.Select(x => x.Street));
            var saved = filter.Streets[0].ActionRows.Single().Actions.Single();
            Assert.Equal(ActionTypes.Raise, saved.Type);
            Assert.Equal(Positions.BTN, saved.Positions);
            // Pars holds only bounds that differ from their defaults: the loaded 2.5, the edited
            // right bet bound of 4 and the pot's left bound of 10. The untouched pot right and
            // every other range add no key.
            Assert.Equal(new Dictionary<ActionParameters, double>
            {
                [ActionParameters.AmountInBBLeft] = 2.5,
                [ActionParameters.AmountInBBRight] = 4,
                [ActionParameters.PotBeforeActionLeft] = 10
            }, saved.Pars);
            // Preflop is written for its action row alone; its street details were not touched, so
            // they stay null instead of being written as defaults.
            Assert.Null(filter.Streets[0].StreetDetails);
            // Only the right bound was edited, to 3; the left of 2 is the lower bound the flop
            // details already had.
            Assert.Equal(new Range(2, 3), filter.Streets[1].StreetDetails.InitialPlayersCountRange);

            Assert.False(filter.HandStregth.PreflopRange[0]);
            Assert.Equal(168, filter.HandStregth.PreflopRange.Count(x => x));
            Assert.False(filter.HandStregth.IsFullPreflopRange);
            // Zoom is the only hand option turned on, so it is the only key written.
            Assert.Equal(new[] { HandOptionParameters.IsZoom }, filter.HandOptions.Keys);
        }

        [Fact]
        public void UndoAndRedoActOnTheSelectedTabOnly()
        {
            var viewModel = new FilterViewModel(FilterWithPreflopRaise());
            var preflop = viewModel.ActionTab.PreflopOptions;
            // A newly built view model has the action tab selected, so the first edit goes into
            // that tab's history.
            Assert.Same(viewModel.ActionTab, viewModel.SelectedTab);

            // Removing the only real row returns preflop to its default, so no street is written
            // at all.
            preflop.RemoveActionRow(preflop.ActionRows[0]);
            Assert.Empty(viewModel.GetModel().Streets);

            // With another tab selected, undo does not reach the action tab's history.
            viewModel.HandStrengthTab.IsSelected = true;
            viewModel.UndoExecute();
            Assert.Empty(viewModel.GetModel().Streets);

            // Selecting the action tab again, first false and then true, brings undo back to the
            // history that holds the removal.
            viewModel.ActionTab.IsSelected = false;
            viewModel.ActionTab.IsSelected = true;
            // Undo restores the removed row together with its raise.
            viewModel.UndoExecute();
            Assert.Equal(Streets.Preflop, viewModel.GetModel().Streets.Single().Street);
            Assert.Equal(ActionTypes.Raise, viewModel.GetModel().Streets[0].ActionRows.Single().Actions.Single().Type);

            // Redo replays the removal from the same history.
            viewModel.RedoExecute();
            Assert.Empty(viewModel.GetModel().Streets);
        }

        [Fact]
        public void AnActionChosenInARowsAddButtonIsWrittenBackAndUndone()
        {
            var viewModel = new FilterViewModel(FilterWithPreflopRaise());
            // The flop has no stored rows, so its only row is the trailing empty one, which the
            // Single below relies on.
            var flop = viewModel.ActionTab.FlopOptions;

            // The add button's choice goes into the trailing empty row, and a new empty row follows.
            flop.ActionRows.Single().AddActionCommand.Execute(FilterActionTypes.VillainCalls);
            Assert.Equal(2, flop.ActionRows.Count);
            // Index 1 is the flop, because streets are written in order and preflop keeps its
            // stored raise.
            var call = viewModel.GetModel().Streets[1].ActionRows.Single().Actions.Single();
            Assert.Equal(ActionTypes.Call, call.Type);
            // VillainCalls gives a Call that is not the player's own.
            Assert.False(call.IsPlayersAction);

            // One undo takes the added call back, which leaves the flop default and unwritten
            // again.
            viewModel.UndoExecute();
            Assert.Equal(new[] { Streets.Preflop }, viewModel.GetModel().Streets.Select(x => x.Street));
        }

        [Fact]
        public void ARangeTracksItsDefaultTellsItsObserverAndUndoesEdits()
        {
            var observer = new RangeObserver();
            var undo = new UndoRedoManager();
            // The observer sees each change and the manager collects each edit, so one
            // RangeViewModel can be checked from both sides; both ranges passed are 2..10, so it
            // starts equal to its default.
            var range = new RangeViewModel(new Range(2, 10), new Range(2, 10), observer, undo);
            Assert.True(range.IsDefault);

            // Moving the left bound from 2 to 3 makes the range non-default and reports 3..10 to
            // the observer.
            range.Left = 3;
            Assert.False(range.IsDefault);
            Assert.Equal(new Range(3, 10), observer.Last);

            // The command sets the right bound to positive infinity; once the right is infinite it
            // can no longer run.
            range.SetRightInfinityCommand.Execute(null);
            Assert.True(double.IsPositiveInfinity(range.GetModel().Right));
            Assert.False(range.SetRightInfinityCommand.CanExecute(null));

            // Two undos reverse the infinity command and then the left edit, in that order, which
            // brings back 2..10 and the default flag.
            undo.Undo();
            undo.Undo();
            Assert.Equal(new Range(2, 10), range.GetModel());
            Assert.True(range.IsDefault);
        }

        [Fact]
        public void AnActionReadsItsUnitFromTheStoredKeysAndStoresOnlyNonDefaultBounds()
        {
            // A bet that is not the player's, with only an upper stack bound in M and the all-in
            // flag stored as 1.
            var model = new ActionInFilter { Type = ActionTypes.Bet, IsPlayersAction = false };
            model.Pars[ActionParameters.StacksizeInMRight] = 20;
            model.Pars[ActionParameters.OnlyAllin] = 1;
            var action = new ActionInFilterViewModel(model);

            Assert.Equal(FilterActionTypes.VillainBets, action.FilterActionType);
            // The unit is read from the key that holds a bound: a StacksizeInM key turns
            // IsStacksizeInM on and the BB unit off.
            Assert.True(action.IsStacksizeInM);
            Assert.False(action.IsStacksizeInBB);
            Assert.True(action.OnlyAllin);
            // Bet size to effective stack defaults to 0..1, so 0..1 stores nothing.
            Assert.Equal(new Range(0, 1), action.BetSizeToEffStackRange.GetModel());

            action.OnlyAllin = false;
            // Clearing all-in and moving the right stack bound to infinity brings back every
            // default, so the stored 20 is dropped.
            action.StacksizeRange.Right = double.PositiveInfinity;
            action.UpdateIsDefault();
            Assert.True(action.IsDefault);
            // With every bound at its default, GetModel writes no parameter, not even the all-in
            // flag as 0.
            Assert.Empty(action.GetModel().Pars);
        }

        [Fact]
        public void APreflopRangeIsFullOnlyWhileEveryHandIsSelected()
        {
            // One entry per cell of the 169-cell grid, all selected, so the range starts full.
            var model = Enumerable.Repeat(true, 169).ToArray();
            var range = new PreflopRangeDialogViewModel(model);
            var changes = 0;
            range.IsFullChanged += () => changes++;
            Assert.True(range.IsFullPreflopRange);

            // Cell 14 is row 1, column 1 (KK).
            range.GetCell(1, 1).IsSelected = false;
            Assert.False(range.IsFullPreflopRange);
            // Index 14 is row 1 × 13 columns + column 1, the cell just deselected.
            Assert.False(range.GetModel(new bool[169])[14]);

            // Invert flips every cell, so the one deselected cell becomes the only one selected.
            range.InvertCommand.Execute(null);
            Assert.Equal(new[] { 14 }, range.GetModel(new bool[169]).Select((x, i) => x ? i : -1).Where(i => i >= 0));

            range.SelectAllCommand.Execute(null);
            Assert.True(range.IsFullPreflopRange);
            // Fullness changed twice: the deselect ended it and SelectAll restored it. The invert
            // went from 168 selected to 1, both not full, and raised no event.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void AStatisticalExpressionIsCheckedWithEveryFilterAtTheTestValue()
        {
            // Both expressions name filter 12 in FiltersIds, so TestEvaluate puts one test value
            // in place of 12. The second result gives that value: (220 − 120) / 2 = 50, and 50 >
            // 40 is what makes this first one true.
            var expression = new StatisticalExpression { Value = "12 > 40 && 0.125 < 1", FiltersIds = new List<int> { 12 } };
            Assert.Equal(true, ExpressionHelper.TestEvaluate(expression));

            expression = new StatisticalExpression { Value = "12 * 2 + 120", FiltersIds = new List<int> { 12 } };
            Assert.Equal(220.0, System.Convert.ToDouble(ExpressionHelper.TestEvaluate(expression)));

            // An expression cut short after an operator throws instead of giving a result.
            Assert.ThrowsAny<System.Exception>(() => ExpressionHelper.TestEvaluate(new StatisticalExpression { Value = "12 >", FiltersIds = new List<int> { 12 } }));
        }

        /// <summary>
        /// Stands in for the range view model's observer; Last holds a clone of the most recent
        /// range it was given.
        /// </summary>
        private class RangeObserver : IRangeChangedObserver
        {
            public Range Last;

            public void OnRangeChanged(Range range)
            {
                Last = range.Clone();
            }
        }
    }

    /// <summary>
    /// The expression stat and badge editors as CommonModule registers them, over a temporary
    /// program folder: the view model a service hands its window saves the edited entity, hands it
    /// back unsaved in dialog mode, and refuses a locked pack's entity that is not bought. The
    /// window itself (WPF) only binds these view models.
    /// </summary>
    [Collection(nameof(MassCloneTests))]
    public class ExpressionStatAndBadgeEditorTests : System.IDisposable
    {
        /// <summary>
        /// A new folder per test class instance under the system temp path, so each test saves into
        /// an empty program folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "zv_editors_" + System.Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the root that was in
        /// place before the constructor redirects it; Dispose puts it back.
        /// </summary>
        private readonly string previousRoot = Directories.Root;
        private readonly Filter pfr;

        /// <summary>
        /// The root is redirected first, so the repositories registered afterwards and the PFR
        /// filter the factory creates sit in the temporary folder.
        /// </summary>
        public ExpressionStatAndBadgeEditorTests()
        {
            Directory.CreateDirectory(root);
            Directories.Root = root;
            ModelModule.LoadProtoMetadata();
            // RegisterInstance returns the repository it registers, and the factory creates in it
            // the filter whose name and id the expressions below use.
            pfr = new Factory<Filter>(Workflow.RegisterInstance(new Repository<Filter>())).CreateObject("PFR");
            Workflow.RegisterInstance(new Repository<ExpressionStat>());
            Workflow.RegisterInstance(new Repository<Badge>());
        }

        /// <summary>
        /// Restores the previous root before deleting the temporary folder and everything saved in
        /// it.
        /// </summary>
        public void Dispose()
        {
            Directories.Root = previousRoot;
            Directory.Delete(root, true);
        }

        [Fact]
        public void AnExpressionStatEditedInItsEditorIsSavedAndReadBack()
        {
            var stat = new Factory<ExpressionStat>(Workflow.Get<Repository<ExpressionStat>>()).CreateObject("PFR x2");
            // The service hands out an editor whose Entity is the view model the lambda builds
            // around the stat.
            var editor = new MultiEntityEditorService<ExpressionStat>(x => new ExpressionStatViewModel(x)).CreateViewModel(stat);
            var expression = ((ExpressionStatViewModel)editor.Entity).Expression;

            // An expression stat gives a number, so a comparison fails the check.
            expression.Value = "PFR > 20";
            // VerifyCommand checks the current text and records the outcome in IsVerified and
            // Error.
            expression.VerifyCommand.Execute(null);
            Assert.False(expression.IsVerified);
            Assert.NotNull(expression.Error);
            expression.Value = "PFR * 2";
            expression.VerifyCommand.Execute(null);
            Assert.True(expression.IsVerified);
            editor.Entity.Description = "Twice the PFR";
            // Outside dialog mode, OK writes the edited stat to its repository, where the read
            // below finds it.
            editor.OkCommand.Execute(null);

            // Stored with the filter's id; opened again, it shows the filter's name.
            var saved = new Repository<ExpressionStat>().GetById(stat.Id);
            Assert.Equal(pfr.Id + " * 2", saved.Expression.Value);
            Assert.Equal(new[] { pfr.Id }, saved.Expression.FiltersIds);
            Assert.Equal("Twice the PFR", saved.Description);
            Assert.Equal("PFR * 2", new ExpressionStatViewModel(saved).Expression.Value);
        }

        [Fact]
        public void ABadgeEditedInItsEditorIsSavedAndReadBackADialogHandsItBackUnsaved()
        {
            var service = new MultiEntityEditorService<Badge>(x => new BadgeViewModel(x));
            var badge = new Factory<Badge>(Workflow.Get<Repository<Badge>>()).CreateObject("Fish");
            var editor = service.CreateViewModel(badge);
            // Created through the factory, this badge is the repository's one stored badge, which
            // the count further down checks.
            var viewModel = (BadgeViewModel)editor.Entity;
            viewModel.Text = "F";
            viewModel.Expression.Value = "PFR < 10";
            viewModel.BackgroundPicker.SelectedColor = "#FF00FF00";
            viewModel.FontOptions.IsBold = true;
            viewModel.Border.EdgeValue = 2;
            editor.OkCommand.Execute(null);

            var saved = new Repository<Badge>().GetById(badge.Id);
            // Setting Text leaves the saved badge marked as a text badge.
            Assert.True(saved.IsText);
            Assert.Equal("F", saved.Text);
            // As with the expression stat, the filter's name in the condition is stored as its id.
            Assert.Equal(pfr.Id + " < 10", saved.StatisticalExpression.Value);
            Assert.Equal("#FF00FF00", saved.Background);
            Assert.True(saved.FontOptions.IsBold);
            Assert.Equal(2, saved.Border.EdgeValue);

            var dialog = service.CreateViewModel(new Badge { Name = "New" });
            dialog.IsInDialogMode = true;
            var closed = false;
            dialog.DialogSuccess += () => closed = true;
            ((BadgeViewModel)dialog.Entity).Text = "N";
            // In dialog mode, OK raises DialogSuccess and hands the edited badge back through
            // DialogResult; the repository still holds only the first badge.
            dialog.OkCommand.Execute(null);
            Assert.True(closed);
            Assert.Equal("N", dialog.DialogResult.Text);
            Assert.Single(new Repository<Badge>().ListObjects);

            // A fresh Guid as PackId matches no bought pack, so OkCommand reports that it cannot
            // execute.
            var locked = service.CreateViewModel(new Badge { PackId = System.Guid.NewGuid().ToString() });
            Assert.False(locked.OkCommand.CanExecute(null));
        }
    }
}
