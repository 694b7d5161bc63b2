/*
 * Runs Loader.LoadAsync behind a loading window, retrying after each database or timeout failure
 * once PickStartupDatabase has saved another server into ConfigDbServer; on success it swaps in
 * the main window and publishes ApplicationLoaded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Loading;
using ZenreVex.Telemetry;

namespace ZenreVex
{
    /// <summary>
    /// The program's start: the loading window shows Loader.LoadAsync's progress, then the main
    /// window opens. When the database cannot be reached the start-up database dialog lets the
    /// user pick another server; cancelling it ends the program.
    /// </summary>
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // With OnExplicitShutdown, closing windows never ends the program by itself, so each
            // exit here calls ApplicationHelper.ShutDown.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            LanguageHelper.OnPreviewApplicatonLoading();
            Telemetric.Main.TrackEvent(TeleEvents.ApplicationStarted);

            var loadingWindow = new LoadingWindow();
            loadingWindow.Show();

            // A failed load is retried from the start after the dialog; other exceptions leave the
            // loop.
            while (true)
            {
                try
                {
                    await Loader.LoadAsync(loadingWindow);
                    break;
                }
                catch (Exception ex) when (ex is NpgsqlException || ex is TimeoutException)
                {
                    LogSessions.Main.LogException("in App.OnStartup", ex);
                    Telemetric.Main.TrackEvent(TeleEvents.ConnectionToDbFailedOnStartUp);
                    // Cancelling the dialog ends the program instead of retrying.
                    if (!PickStartupDatabase())
                    {
                        Telemetric.Main.TrackEvent(TeleEvents.StartupDbDialogFailed);
                        ApplicationHelper.ShutDown();
                        return;
                    }
                }
            }

            Telemetric.Main.TrackMetric(TeleMetrics.ApplicationLoadingTimeSec, Loader.LoadingClock.Elapsed.TotalSeconds, null);
            var mainWindow = new MainAppWindow();
            // The Closed handler is the program's exit once it is running, since explicit shutdown
            // mode ignores the last window closing.
            MainWindow = mainWindow;
            mainWindow.Loaded += delegate { Telemetric.Main.TrackEvent(TeleEvents.MainWindowLoaded); };
            mainWindow.Closed += delegate { ApplicationHelper.ShutDown(); };
            mainWindow.Show();
            // Closed only after the main window is shown, so a window stays on screen throughout.
            loadingWindow.Close();
            Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Publish(null);
        }

        /// <summary>
        /// The start-up database dialog; the server and database the user picks become the
        /// program's database settings.
        /// </summary>
        private static bool PickStartupDatabase()
        {
            IDatabaseDialogService dialogService = new DatabaseDialogServiceService();
            DatabaseDialogResult result = dialogService.ShowDialog(ConfigDbServer.I.ServerConnection, DatabaseTypes.TELVAREL3, ConfigDbServer.I.DatabaseName, true, true);
            // Null is taken as a cancelled dialog.
            if (result == null)
                return false;

            ConfigDbServer.I.CustomServerConnection = result.ServerConnection;
            // Marks the picked connection as the one in use; Save runs before OnStartup retries
            // loading.
            ConfigDbServer.I.IsUsingCustomServer = true;
            ConfigDbServer.I.DatabaseName = result.DatabaseName;
            ConfigDbServer.I.Save();
            return true;
        }
    }
}
