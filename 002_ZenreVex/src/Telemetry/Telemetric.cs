/*
 * Sends usage telemetry to Application Insights through one shared client that is set up once per
 * process. The static constructor fills the client's session, user, version and device context. It
 * also wires two application events to tracked events. Callers then add context properties, send
 * plain events with numeric metrics, or send events at most once. TeleProperties, TeleMetrics and
 * TeleEvents supply the readable names used as property keys, metric keys and event names.
 */
#pragma warning disable 1570

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Common;
using Common.CompositeEvents;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Practices.Prism.Events;
// ReSharper disable NotAccessedField.Global
// ReSharper disable NonReadonlyMemberInGetHashCode
// ReSharper disable UnusedMember.Global

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        /// <summary>
        /// Shared client that every method here reports through; context set on it is attached to
        /// every item it sends afterwards.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Names of events already sent by TrackEventOnce in this process; it is never cleared, so
        /// each name goes out at most once per run.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        /// <summary>
        /// Runs once, before Telemetric is first used, so the client and both event subscriptions
        /// exist by the time any static member is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        static Telemetric() {
            TrackedOneTimeEvents = new HashSet<string>();

            Main = new TelemetryClient
            {
                InstrumentationKey = "00000000-0000-0000-0000-000000000000"
            };
            
            // A fresh GUID for each process run groups every item from this run into one session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            // The machine fingerprint serves as both user id and account id, so runs on the same
            // machine are linked together.
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.CurrentVersion;

            // InstalledUICulture reports the language the operating system was installed with, not
            // the current user's UI culture.
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // WPF reports these sizes as doubles in device-independent units, so a scaled display
            // gives a logical size such as 1280x720 rather than its pixel count and may show
            // fractions.
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;

            // Reading TeleProperties.FingerPrint runs that class's static constructor first, so
            // the key is assigned before use; the fingerprint also rides on every item as a custom
            // property.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            ((CompositePresentationEvent<object>)Common.Workflow.EventAggregator.GetEvent<ApplicationClosing>()).Subscribe(x =>
            {
                // The closing event carries the HUD's current properties, so the last state of the
                // session is recorded.
                Main.TrackEvent(
                    TeleEvents.ApplicationClosing,
                    properties: HudTelemetry.GetProperties()
                );
                // The client buffers items before sending them; flushing here pushes out the
                // closing event and anything still queued before the process exits.
                Main.Flush();
            });

            Common.Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x =>
            {
                // A manual import start is recorded with no properties or metrics.
                Main.TrackEvent(TeleEvents.ImportStarted);
            });
        }

        /// <summary>
        /// Stores value as a string in the client context, which attaches it to every later item;
        /// setting the same key again overwrites it. value must not be null, because ToString is
        /// called on it. Returns the client so calls can be chained.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public static TelemetryClient SetContextProperty(string property, Object value)
        {
            Main.Context.Properties[property] = value.ToString();
            return Main;
        }

        /// <summary>
        /// Sends an event with no properties; metrics come as alternating name and value arguments.
        /// For example, TrackEvent(TeleEvents.HudShown, TeleMetrics.MaxTablesCount, 4) sends the
        /// metric "Max tables count" = 4.0. With no metric arguments the event goes out without a
        /// metrics dictionary.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, castDictionanry(metrics));
            return Main;
        }

        /// <summary>
        /// Sends the event only the first time its name is seen in this process. Later calls with
        /// the same name return without sending, and their properties and metrics are dropped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public static void TrackEventOnce(string eventName,
            Dictionary<string, string> properties = null,
            Dictionary<string, double> metrics = null
        )
        {
            if (TrackedOneTimeEvents.Contains(eventName))
                return;

            // The name is recorded before sending, so it counts as tracked even if the send call
            // throws.
            TrackedOneTimeEvents.Add(eventName);

            Main.TrackEvent(eventName, properties, metrics);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        private static Dictionary<string, double> castDictionanry(object[] a)
        {
            if (a == null || a.Length == 0)
                return null;
            var d = new Dictionary<string, double>();
            for (int i = 0; i < a.Length; i += 2)
                d.Add((string)a[i], Convert.ToDouble(a[i + 1], CultureInfo.InvariantCulture));
            return d;
        }
    }

    /// <summary>
    /// Property key names, assigned in the static constructor. That constructor runs before any
    /// field is first read, so the keys are set whenever they are used.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;

        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;

        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;

        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;

        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;

        public static string IsImporting;

        public static string PgVersion;
        public TeleProperties() { }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";

            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";

            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";

            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";

            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";

            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";
        }
    }

    /// <summary>
    /// Metric names used as keys in metrics dictionaries, such as the name arguments of
    /// Telemetric.TrackEvent; this text is what appears in the telemetry data.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;

        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;

        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;

        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;

        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;

        public static string ConvertionFromOldTime;
        public TeleMetrics() { }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";

            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";

            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Event names passed to the client; Telemetric's static constructor uses ApplicationClosing
    /// and ImportStarted for its two subscriptions.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;

        public static string HudShown;

        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;

        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;

        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        public TeleEvents() { }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";

            HudShown = "Hud shown";

            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";

            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";

            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    public class SessionMetrics
    {
    }
}
