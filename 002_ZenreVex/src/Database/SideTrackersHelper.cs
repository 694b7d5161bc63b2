using System;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The databases hands can be imported from: other trackers' and the program's older one.
    /// </summary>
    public static class SideTrackersHelper
    {
        /// <summary>
        /// The tracker of the given type, reading from the database (databaseName may be null when
        /// the service only verifies a connection it is given).
        /// </summary>
        public static ISideTrackerService GetSideTrackerService(DatabaseTypes databaseType, string databaseName, ServerConnection sc)
        {
            switch (databaseType)
            {
                case DatabaseTypes.HM1:
                    return new SideTrackerService(databaseType, new[] { "pokerhands", "handhistories" }, new[] { "compiledplayerresults" },
                        "SELECT handhistory FROM handhistories WHERE handtimestamp >= @min_date ORDER BY handtimestamp", sc, databaseName);
                case DatabaseTypes.HM2:
                    return new SideTrackerService(databaseType, new[] { "pokerhands", "handhistories", "compiledplayerresults" }, new string[0],
                        "SELECT handhistory FROM handhistories WHERE handtimestamp >= @min_date ORDER BY handtimestamp", sc, databaseName);
                case DatabaseTypes.PT4:
                    return new SideTrackerService(databaseType, new[] { "cash_hand_histories", "tourney_hand_histories" }, new string[0],
                        "SELECT h.history FROM cash_hand_histories h JOIN cash_hand_summary s ON s.id_hand = h.id_hand WHERE s.date_played >= @min_date " +
                        "UNION ALL " +
                        "SELECT h.history FROM tourney_hand_histories h JOIN tourney_hand_summary s ON s.id_hand = h.id_hand WHERE s.date_played >= @min_date",
                        sc, databaseName);
                case DatabaseTypes.TELVAREL2:
                    // The older own database has the hand table but not the marker of the current one.
                    return new SideTrackerService(databaseType, new[] { "handhistory", "player_pdi" }, new[] { "database_info" },
                        "SELECT hh FROM handhistory WHERE date_played >= @min_date ORDER BY date_played", sc, databaseName);
                case DatabaseTypes.TELVAREL3:
                    // Another database of the program's current version.
                    return new SideTrackerService(databaseType, new[] { "handhistory", "player_pdi", "database_info" }, new string[0],
                        "SELECT hh FROM handhistory WHERE date_played >= @min_date ORDER BY hh_id", sc, databaseName);
                default:
                    throw new ArgumentOutOfRangeException(nameof(databaseType), databaseType, "not a side tracker");
            }
        }

        /// <summary>
        /// The tracker whose tables the database has, or null when it is none of them.
        /// </summary>
        public static ISideTrackerService GetSideTrackerService(ServerConnection sc, string databaseName)
        {
            using (NpgsqlConnection conn = sc.Open(databaseName))
            {
                return (DatabaseTypesHelper.SideTrackers | DatabaseTypes.TELVAREL2 | DatabaseTypes.TELVAREL3).GetFlags()
                    .Select(x => GetSideTrackerService(x, databaseName, sc))
                    .FirstOrDefault(x => x.VerifyDatabaseType(conn));
            }
        }

        /// <summary>
        /// The tracker's name, as telemetry records it.
        /// </summary>
        public static string GetSideTracker(ISideTrackerService sideTrackerService)
        {
            return sideTrackerService?.DatabaseType.ToString() ?? "unknown";
        }
    }
}
