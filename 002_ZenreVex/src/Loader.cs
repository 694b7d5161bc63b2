/*
 * Runs application startup on two paths. LoadAsync is the full client path. It starts logging and
 * checks for administrator rights, then prepares and upgrades the PostgreSQL database and
 * initializes the module. After that it connects to the server through the EncryptedMessageSender,
 * checks the version, and stores trial or license data in LicenseProvider while setting telemetry
 * properties. ComponentLoad is a shorter path with no server or license steps: it starts the
 * bundled database server if needed and initializes the module. On both paths ConnectionProvider
 * is assigned before module initialization, which then relies on it.
 */
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Telemetry;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using ZenreVex.Model;
using ZenreVex.Common.Providers;
using ZenreVex.Properties;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using DateTime = System.DateTime;

namespace ZenreVex
{
    public class Loader
    {
        /// <summary>
        /// Started at the top of LoadAsync and public so other code can read the elapsed load time;
        /// ComponentLoad never starts it.
        /// </summary>
        public static Stopwatch LoadingClock;

        public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
        {
            LoadingClock = Stopwatch.StartNew();

            LogSessions.Enable();
            LogSessions.OnStart();

            // Without administrator rights the user sees a message, a telemetry event is recorded
            // and shutdown is requested.
            if (!WindowsRolesHelper.IsAdministrator())
            {
                MessageBox.Show("Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)");
                Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
                ApplicationHelper.ShutDown();
            }

            observer.OnStatusChanged("Connecting to database...");
            LogSessions.Config.LogString("ConfigDbServer", JsonHelper.Serialize(ConfigDbServer.I));
            await DatabaseLoader.LoadAsync(observer);

            // Only for the default server: a database that exists but is not reported as built by
            // DatabaseService.IsBuilt is dropped and then recreated below. A custom server's
            // database is left untouched. The existence check runs on a worker task.
            if (!ConfigDbServer.I.IsUsingCustomServer)
            {
                bool hasToDrop = await Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection)
                        && !DatabaseService.IsBuilt(Database.ConfigDbServer.I.ServerConnection, Database.ConfigDbServer.I.DatabaseName));
                if (hasToDrop)
                {
                    PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
                }

                await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
            }

            // Must be set before UpdateDatabase and module initialization, which use this provider
            // for connections.
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            await Task.Factory.StartNew(() => DatabaseService.UpdateDatabase());

            string version = PgDatabaseHelper.GetVersion();
            LogSessions.Database.LogString("PostgreSQL version", version);
            Telemetric.SetContextProperty(TeleProperties.PgVersion, version);

            observer.OnStatusChanged("Loading application...");

            // Module initialization runs on a background task; OverrideMetadata runs only after it
            // completes.
            await Task.Factory.StartNew(() =>
            {
                new ZenreVexModule().Initialize(null);
            });

            ZenreVexModule.OverrideMetadata();

            // The observer shows a disconnected state until the key request succeeds, since
            // RequestKeyUntilConnectedAsync keeps retrying until it connects.
            observer.OnConnectionLost();
            // Registering the resolved instance lets later Workflow lookups get this same sender,
            // which holds the key and Decryptor.
            EncryptedMessageSender sender = Workflow.Get<EncryptedMessageSender>();
            Workflow.RegisterInstance<EncryptedMessageSender>(sender);
            await sender.RequestKeyUntilConnectedAsync(observer);
            observer.OnReconnected();
            LogSessions.Main.LogMessage("Connected to server");

            VersionInfo versionInfo = await sender.RequestUntilConnectedAsync<VersionInfo>(new VersionInfoRequest { CurrentClientVersion = VersionProvider.CurrentVersion }, observer);
            // Updating happens only when the server marks the version as required and it differs
            // from the running one, so an optional newer version is skipped.
            if (versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.CurrentVersion)
            {
                observer.OnStatusChanged(Properties.MainWindow.DownloadingRequiredUpdate);
                await UpdateHelper.DownloadAndUpdate(new DownloadProgressViewModel());
            }

            VersionProvider.VersionInfo = versionInfo;
            ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

            // Without a serial key the trial path returns early, which skips the profile cleanup
            // and the license limit properties below.
            if (!SerialKeyProvider.SerialKey.HasValue)
            {
                Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);
                LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync<TrialInfoAnswer>(new TrialInfoRequest(), observer);
                // The Decryptor is copied from the sender after the request; it is needed to
                // decode the trial and subscription data.
                LicenseProvider.Decryptor = sender.Decryptor;

                Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
                return true;
            }

            Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);
            LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync<LicenseInfoAnswer>(new LicenseInfoRequest(), observer);
            LicenseProvider.Decryptor = sender.Decryptor;

            // Both branches log a positive day count. An active subscription logs the days
            // remaining (DateEnds minus now), and an expired one logs the days since it ended, so
            // an end three days ago gives 3.
            if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive)
            {
                Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
                Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now).TotalDays);
            }
            else
            {
                Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
                Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds).TotalDays);
            }

            // Runs only on the licensed path, after the subscription check.
            ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
            ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();
            Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
            Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
            Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyIn);

            // Every path that reaches a return gives true.
            return true;
        }

        /// <summary>
        /// Loads without an administrator check, server connection or licensing. It starts the
        /// bundled PostgreSQL server when it is not active and loads proto metadata before the
        /// module is initialized.
        /// </summary>
        public static void ComponentLoad()
        {
            LogSessions.Enable();
            LogSessions.OnStart();

            new Common.CommonModule().Initialize();

            if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
            {
                PgBundledServerHelper.StartServer(
                    ConfigDbServer.I.DataDirectory,
                    ConfigDbServer.I.BundledServerConnection.Port,
                    null);
            }

            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            ModelModule.LoadProtoMetadata();

            new ZenreVexModule().Initialize(null);

            ZenreVexModule.OverrideMetadata();
        }
    }
}
