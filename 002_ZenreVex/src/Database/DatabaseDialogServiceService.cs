/*
 * Shows the database selection window modally and returns the view model's result when the user
 * confirms, or null otherwise.
 */
using Common;
using ZenreVex.PopupHudEditor;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Database
{
    public class DatabaseDialogServiceService : IDatabaseDialogService
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null)
        {
            var wnd = new DatabaseDialogWindow();
            var dialogViewModel = new DatabaseDialogViewModel(initialServerConnection, initialDatabase, allowedDatabaseTypes, allowCreateDatabse, isStartupDialog, iDatabaseFilter);
            wnd.DataContext = dialogViewModel;

            // The startup dialog opens centered on screen; later ones open near the mouse, fitted
            // to the monitor.
            if (isStartupDialog)
            {
                wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                global::Common.WindowPositionHelper.SetToOpenNearMouseToFitMonitor(wnd);
            }

            // These handlers must be attached before ShowDialog, which blocks until the window
            // closes; they record success or cancel and close the window.
            dialogViewModel.DialogSuccess += delegate { DialogService.SetDialogResult(wnd, true); wnd.Close(); };
            dialogViewModel.DialogCanceled += delegate { DialogService.SetDialogResult(wnd, false); wnd.Close(); };

            wnd.ShowDialog();

            var dialogResult = DialogService.GetDialogResult(wnd);
            // Cancel, or closing with no recorded true result, returns null.
            if (dialogResult.HasValue && dialogResult.Value)
                return dialogViewModel.DialogResult;

            return null;
        }
    }
}
