using System;
using System.Collections.Generic;
using System.IO;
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
            "ON CONFLICT (room_id, gamenumber) DO NOTHING";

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

                observer?.OnHandImported(!StoreHand(hand));
            }

            if (complete)
                observer?.OnCompleted();
            return finished;
        }

        /// <summary>
        /// Inserts the hand; false when the room already has a hand with its number. The date is
        /// kept as read (the column has no time zone).
        /// </summary>
        public static bool StoreHand(Hand hand)
        {
            return InsertHandSql.ExecuteNonQuery(
                new NpgsqlParameter("room", (int)hand.Room),
                new NpgsqlParameter("gamenumber", hand.GameNumber),
                new NpgsqlParameter("date", NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(hand.DatePlayed, DateTimeKind.Unspecified) },
                new NpgsqlParameter("hh", hand.HHString)) > 0;
        }
    }
}
