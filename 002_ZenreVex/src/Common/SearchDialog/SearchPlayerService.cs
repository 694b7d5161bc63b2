/*
 * Builds the player search dialog from every player the PlayersRepository holds, shows it through
 * DialogService, and returns the chosen NicknameRoom.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.PopupHudEditor;
using ZenreVex.Poker;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchPlayerService
    {
        /// <summary>
        /// Lets the user find a player of the database by nickname; null when the dialog is
        /// cancelled.
        /// </summary>
        public static NicknameRoom? ShowSearchPlayerDialog()
        {
            // GetAllPlayers is read once here, so the list stays fixed while the dialog is open.
            var viewModel = new SearchPlayerDialogViewModel($"{Properties.Common.SearchDotted}...",
                Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x => x.Player).ToList());

            // The callback places the window near the mouse and sets its width and height limits.
            SearchPlayerDialogViewModel.PlayerItem result = new DialogService().ShowDialog(viewModel, new OkCancelDialogView((FrameworkElement)new SearchInListDialogView()), x =>
            {
                WindowPositionHelper.SetToOpenNearMouseToFitMonitor(x, 0, 0);

                x.MinHeight = 300;
                x.MaxHeight = 700;
                x.Width = 350;
            });

            // A null result becomes a null NicknameRoom? through ?.
            return result?.Player;
        }
    }
}
