using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Light import: hand histories are parsed and stored in the handhistory table; statistics are
    /// built from there afterwards.
    /// </summary>
    public static class ImportHelper
    {
        private const string InsertHandSql =
            "INSERT INTO handhistory (room_id, gamenumber, date_played, hh) VALUES (@room, @gamenumber, @date, @hh) " +
            "ON CONFLICT (room_id, gamenumber) DO NOTHING RETURNING hh_id";

        private static readonly PsdCache ownPsdCache = new PsdPartialCache();
        private static readonly object saveLock = new object();

        /// <summary>
        /// One statistics builder per thread (the build's, the automatic import's); all of them
        /// write into the program's cache of players' statistics, which SavePlayersManager flushes.
        /// </summary>
        public static readonly ThreadLocal<BuildStatsHelper> BuildStatsHelpers =
            new ThreadLocal<BuildStatsHelper>(() => new BuildStatsHelper(Workflow.Get<IUnbuiltHandsProvider>(), PsdCache), true);

        /// <summary>
        /// The program's cache (PsdCache in Workflow); without one, a cache of the import's own.
        /// </summary>
        public static PsdCache PsdCache => Workflow.Get<PsdCache>() ?? ownPsdCache;

        /// <summary>
        /// Imports every file not imported yet (ImportedFilesService) and marks it imported
        /// afterwards. Hands played before minDatePlayed are skipped. A cancelled run leaves the
        /// file being read unmarked.
        /// </summary>
        public static void ImportLightFromFiles(IEnumerable<string> files, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed)
        {
            foreach (string file in files)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                try
                {
                    if (!ImportedFilesService.IsFileImported(file))
                    {
                        string text = File.ReadAllText(file);
                        if (!ImportLightFromHh(HandsFromFilesProvider.SplitToHands(file, text), cancellationToken, observer, minDatePlayed, false))
                            break;
                        ImportedFilesService.MarkFileAsImported(file);
                    }
                }
                catch (Exception e)
                {
                    LogSessions.Import.LogExceptionUnique("ImportLightFromFiles " + file, e, null, Gurock.SmartInspect.Level.Warning);
                }

                observer?.OnFileProcessed();
            }

            observer?.OnCompleted();
        }

        /// <summary>
        /// Stores the given hand texts. Texts that do not parse are skipped; a hand already in the
        /// database counts as a duplicate.
        /// </summary>
        public static void ImportLightFromHh(IEnumerable<string> hhs, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed)
        {
            ImportLightFromHh(hhs, cancellationToken, observer, minDatePlayed, true);
        }

        /// <returns>False when cancelled before the end.</returns>
        private static bool ImportLightFromHh(IEnumerable<string> hhs, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed, bool complete)
        {
            // Read now rather than when Hand was first used, so a helper registered later counts.
            IRegHelper regHelper = Workflow.Get<IRegHelper>();
            bool finished = true;
            foreach (string hh in hhs)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    finished = false;
                    break;
                }

                Hand hand = Hand.FromHandHistory(hh, null, regHelper);
                if (hand == null || hand.GameNumber == 0 || hand.DatePlayed < minDatePlayed)
                    continue;

                bool stored = StoreHand(hand);
                observer?.OnHandImported(!stored);
            }

            if (complete)
                observer?.OnCompleted();
            return finished;
        }

        /// <summary>
        /// Inserts the hand and gives it its id in the database; false when the room already has
        /// a hand with its number. The date is kept as read (the column has no time zone).
        /// </summary>
        public static bool StoreHand(Hand hand)
        {
            object id = InsertHandSql.ExecuteScalar(
                new NpgsqlParameter("room", (int)hand.Room),
                new NpgsqlParameter("gamenumber", hand.GameNumber),
                new NpgsqlParameter("date", NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(hand.DatePlayed, DateTimeKind.Unspecified) },
                new NpgsqlParameter("hh", hand.HHString));
            if (id == null)
                return false;
            hand.IdInDatabase = (int)id;
            return true;
        }

        /// <summary>
        /// Builds the statistics of the hands in their order on the calling thread, then writes
        /// them with the number of hands built. A cancelled build stops after the hand in hand;
        /// what was built up to it is kept. The hands are read once the statistics built before
        /// (by the automatic import) are saved, so those hands are built already.
        /// </summary>
        public static void BuildStats(IEnumerable<Hand> hands, CancellationToken cancellationToken, IBuildStatsWorkerObserver observer)
        {
            SaveStatistics();
            var worker = new BuildStatsWorker(hands.GetEnumerator(), BuildStatsHelpers.Value, observer) { EnumerationWorkerObserver = observer };
            using (cancellationToken.Register(worker.Stop))
            {
                if (!cancellationToken.IsCancellationRequested)
                    worker.Start();
            }

            SaveStatistics(observer);
        }

        /// <summary>
        /// Writes the cached players' statistics, then adds the hands built to the database's
        /// count, so the count never runs ahead of what is stored.
        /// </summary>
        public static void SaveStatistics(IBuildStatsWorkerObserver observer = null)
        {
            observer?.OnPreviewSavePlayersCache();
            lock (saveLock)
            {
                List<BuildStatsHelper> helpers = BuildStatsHelpers.Values.ToList();
                foreach (PsdCache cache in helpers.Select(x => x.PsdCache).Distinct())
                    cache.FlushAllItems();
                helpers.ForEach(x => x.SaveProgress());
            }
            observer?.OnPlayersCacheSaved();
        }

        /// <summary>
        /// Forgets the statistics cached and counted in memory (after they were cleared in the
        /// database).
        /// </summary>
        public static void ClearCachedStatistics()
        {
            lock (saveLock)
            {
                PsdCache.Clear();
                Workflow.Get<PlayersBaseStatsRepository>()?.Clear();
                foreach (BuildStatsHelper helper in BuildStatsHelpers.Values)
                {
                    helper.PsdCache.Clear();
                    helper.HandsBuiltCount = 0;
                    lock (helper.BuiltHandsIds)
                        helper.BuiltHandsIds.Clear();
                }
            }
        }

        private sealed class BuildStatsWorker : EnumerationWorker<Hand>
        {
            private readonly BuildStatsHelper helper;
            private readonly IBuildStatsWorkerObserver observer;

            public BuildStatsWorker(IEnumerator<Hand> enumerator, BuildStatsHelper helper, IBuildStatsWorkerObserver observer)
                : base(enumerator)
            {
                this.helper = helper;
                this.observer = observer;
            }

            /// <summary>
            /// A hand that fails is reported and the build goes on.
            /// </summary>
            public override void Handle(Hand item)
            {
                try
                {
                    helper.HandleHand(item);
                }
                catch (HandHandlingException)
                {
                    observer?.OnErrorInHand(item);
                }
            }
        }
    }
}
