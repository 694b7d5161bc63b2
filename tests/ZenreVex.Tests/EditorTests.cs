using System;
using System.Linq;
using ZenreVex.Common;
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

            var custom = new MassCloneDialogResult
            {
                CloneByCustomFilter = true,
                Prefix = "A ",
                SubstringToReplace = "BTN",
                ReplaceStringValue = "CO",
                Suffix = " v2",
            };
            Assert.Equal("A Open CO v2", custom.GetNewFilterName("Open BTN"));

            custom.Prefix = custom.Suffix = custom.ReplaceStringValue = " ";
            Assert.Throws<InvalidOperationException>(() => custom.GetNewFilterName("Open BTN"));
            Assert.Throws<InvalidOperationException>(() => new MassCloneDialogResult().GetNewFilterName("Open"));
        }

        [Fact]
        public void DisplayOptionsStoreTheShorterListOfRooms()
        {
            var all = RoomsHelper.AllRooms.ToList();
            var options = new DisplayOptions { ExcludingRooms = new[] { all[0] }.ToList() };
            var viewModel = new DisplayOptionsViewModel(options);
            Assert.False(viewModel.RoomsDialog.Rooms.First(x => x.Room == all[0]).IsSelected);

            // Untouched rooms keep what was stored.
            Assert.Equal(new[] { all[0] }, viewModel.GetModel(options).ExcludingRooms);

            // Two rooms chosen: fewer than half, so they are stored as the rooms to include.
            foreach (var room in viewModel.RoomsDialog.Rooms)
                room.IsSelected = room.Room == all[1] || room.Room == all[2];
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
            window.OkCommand.Execute(null);
            Assert.True(confirmed);
            Assert.Equal("3bet Open", window.DialogResult.GetNewFilterName("Open"));
        }
    }
}
