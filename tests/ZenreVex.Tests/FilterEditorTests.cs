using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The filter editor's view models (G3) as FilterEditorSevice opens them: a filter is loaded
    /// into its tabs, edited and written back with GetModel; undo stays in the selected tab.
    /// </summary>
    public class FilterEditorTests
    {
        private static Filter FilterWithPreflopRaise()
        {
            var raise = new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true };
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
            Assert.Equal(FilterActionTypes.PlayerRaises, action.FilterActionType);
            Assert.True(action.IsBetSizeInBB);
            Assert.Equal(2.5, action.BetSizeRange.Left);
            Assert.False(action.IsDefault);
            Assert.True(viewModel.PreflopTab.IsDefault);

            action.BetSizeRange.Right = 4;
            action.Positions.BTN = true;
            viewModel.ActionTab.FlopOptions.StreetDetails.InitialPlayersCountRange.Right = 3;
            viewModel.PreflopTab.PreflopRange.GetCell(0, 0).IsSelected = false;
            viewModel.PreflopTab.HandDetails.IsZoom = true;
            Assert.False(viewModel.PreflopTab.IsDefault);

            var filter = viewModel.GetModel();

            // Only non-default streets are stored, and the empty row is left out.
            Assert.Equal(new[] { Streets.Preflop, Streets.Flop }, filter.Streets.Select(x => x.Street));
            var saved = filter.Streets[0].ActionRows.Single().Actions.Single();
            Assert.Equal(ActionTypes.Raise, saved.Type);
            Assert.Equal(Positions.BTN, saved.Positions);
            Assert.Equal(new Dictionary<ActionParameters, double>
            {
                [ActionParameters.AmountInBBLeft] = 2.5,
                [ActionParameters.AmountInBBRight] = 4
            }, saved.Pars);
            Assert.Null(filter.Streets[0].StreetDetails);
            Assert.Equal(new Range(2, 3), filter.Streets[1].StreetDetails.InitialPlayersCountRange);

            Assert.False(filter.HandStregth.PreflopRange[0]);
            Assert.Equal(168, filter.HandStregth.PreflopRange.Count(x => x));
            Assert.False(filter.HandStregth.IsFullPreflopRange);
            Assert.Equal(new[] { HandOptionParameters.IsZoom }, filter.HandOptions.Keys);
        }

        [Fact]
        public void UndoAndRedoActOnTheSelectedTabOnly()
        {
            var viewModel = new FilterViewModel(FilterWithPreflopRaise());
            var preflop = viewModel.ActionTab.PreflopOptions;
            Assert.Same(viewModel.ActionTab, viewModel.SelectedTab);

            preflop.RemoveActionRow(preflop.ActionRows[0]);
            Assert.Empty(viewModel.GetModel().Streets);

            // With another tab selected, undo does not reach the action tab's history.
            viewModel.HandStrengthTab.IsSelected = true;
            viewModel.UndoExecute();
            Assert.Empty(viewModel.GetModel().Streets);

            viewModel.ActionTab.IsSelected = false;
            viewModel.ActionTab.IsSelected = true;
            viewModel.UndoExecute();
            Assert.Equal(Streets.Preflop, viewModel.GetModel().Streets.Single().Street);
            Assert.Equal(ActionTypes.Raise, viewModel.GetModel().Streets[0].ActionRows.Single().Actions.Single().Type);

            viewModel.RedoExecute();
            Assert.Empty(viewModel.GetModel().Streets);
        }

        [Fact]
        public void ARangeTracksItsDefaultTellsItsObserverAndUndoesEdits()
        {
            var observer = new RangeObserver();
            var undo = new UndoRedoManager();
            var range = new RangeViewModel(new Range(2, 10), new Range(2, 10), observer, undo);
            Assert.True(range.IsDefault);

            range.Left = 3;
            Assert.False(range.IsDefault);
            Assert.Equal(new Range(3, 10), observer.Last);

            range.SetRightInfinityCommand.Execute(null);
            Assert.True(double.IsPositiveInfinity(range.GetModel().Right));
            Assert.False(range.SetRightInfinityCommand.CanExecute(null));

            undo.Undo();
            undo.Undo();
            Assert.Equal(new Range(2, 10), range.GetModel());
            Assert.True(range.IsDefault);
        }

        [Fact]
        public void AnActionReadsItsUnitFromTheStoredKeysAndStoresOnlyNonDefaultBounds()
        {
            var model = new ActionInFilter { Type = ActionTypes.Bet, IsPlayersAction = false };
            model.Pars[ActionParameters.StacksizeInMRight] = 20;
            model.Pars[ActionParameters.OnlyAllin] = 1;
            var action = new ActionInFilterViewModel(model);

            Assert.Equal(FilterActionTypes.VillainBets, action.FilterActionType);
            Assert.True(action.IsStacksizeInM);
            Assert.False(action.IsStacksizeInBB);
            Assert.True(action.OnlyAllin);
            // Bet size to effective stack defaults to 0..1, so 0..1 stores nothing.
            Assert.Equal(new Range(0, 1), action.BetSizeToEffStackRange.GetModel());

            action.OnlyAllin = false;
            action.StacksizeRange.Right = double.PositiveInfinity;
            action.UpdateIsDefault();
            Assert.True(action.IsDefault);
            Assert.Empty(action.GetModel().Pars);
        }

        [Fact]
        public void APreflopRangeIsFullOnlyWhileEveryHandIsSelected()
        {
            var model = Enumerable.Repeat(true, 169).ToArray();
            var range = new PreflopRangeDialogViewModel(model);
            var changes = 0;
            range.IsFullChanged += () => changes++;
            Assert.True(range.IsFullPreflopRange);

            // Cell 14 is row 1, column 1 (KK).
            range.GetCell(1, 1).IsSelected = false;
            Assert.False(range.IsFullPreflopRange);
            Assert.False(range.GetModel(new bool[169])[14]);

            range.InvertCommand.Execute(null);
            Assert.Equal(new[] { 14 }, range.GetModel(new bool[169]).Select((x, i) => x ? i : -1).Where(i => i >= 0));

            range.SelectAllCommand.Execute(null);
            Assert.True(range.IsFullPreflopRange);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void AStatisticalExpressionIsCheckedWithEveryFilterAtTheTestValue()
        {
            var expression = new StatisticalExpression { Value = "12 > 40 && 0.125 < 1", FiltersIds = new List<int> { 12 } };
            Assert.Equal(true, ExpressionHelper.TestEvaluate(expression));

            expression = new StatisticalExpression { Value = "12 * 2 + 120", FiltersIds = new List<int> { 12 } };
            Assert.Equal(220.0, System.Convert.ToDouble(ExpressionHelper.TestEvaluate(expression)));

            Assert.ThrowsAny<System.Exception>(() => ExpressionHelper.TestEvaluate(new StatisticalExpression { Value = "12 >", FiltersIds = new List<int> { 12 } }));
        }

        private class RangeObserver : IRangeChangedObserver
        {
            public Range Last;

            public void OnRangeChanged(Range range)
            {
                Last = range.Clone();
            }
        }
    }
}
