using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Telemetry;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Counts the hands shown with a HUD in this run, by the number of tables open with a HUD at
    /// the time and by room, for the telemetry sent when the application closes.
    /// </summary>
    public static class HudTelemetry
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<int, int> handsByTablesCount = new Dictionary<int, int>();
        private static readonly Dictionary<string, int> handsByRoom = new Dictionary<string, int>();

        /// <summary>
        /// Records a hand shown in a HUD while tablesCount tables had HUDs.
        /// </summary>
        public static void RegisterHand(string room, int tablesCount)
        {
            lock (sync)
            {
                handsByTablesCount[tablesCount] = handsByTablesCount.TryGetValue(tablesCount, out var n) ? n + 1 : 1;
                handsByRoom[room] = handsByRoom.TryGetValue(room, out var m) ? m + 1 : 1;
            }
        }

        /// <summary>
        /// The most tables played at once, the count of tables played most often (by hands) and the
        /// room with the most hands; empty when no hand has been registered.
        /// </summary>
        public static Dictionary<string, string> GetProperties()
        {
            lock (sync)
            {
                var properties = new Dictionary<string, string>();

                if (handsByTablesCount.Count == 0)
                    return properties;

                // Ties go to the smaller table count and to the room name first in order.
                var mostOften = handsByTablesCount.OrderByDescending(x => x.Value).ThenBy(x => x.Key).First().Key;
                var mainRoom = handsByRoom.OrderByDescending(x => x.Value).ThenBy(x => x.Key).First().Key;

                properties[TeleMetrics.MaxTablesCount] = handsByTablesCount.Keys.Max().ToString(CultureInfo.InvariantCulture);
                properties[TeleMetrics.MostOftenTablesCount] = mostOften.ToString(CultureInfo.InvariantCulture);
                properties[TeleMetrics.MainRoom] = mainRoom;
                return properties;
            }
        }
    }
}
