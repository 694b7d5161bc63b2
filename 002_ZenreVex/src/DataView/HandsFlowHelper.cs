/*
 * Estimates active playing time and the average number of tables played at once from hand
 * timestamps. Both methods walk the items in the order given and add the gap since the previous
 * item only if it is shorter than MinInactiveInterval, so longer gaps count as idle time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using Common;

using ZenreVex.DataModel;





namespace ZenreVex.DataView
{
    public class
        HandsFlowHelper
    {
        /// <summary>
        /// A gap of 360 s or more between consecutive items adds nothing. MaxHandInterval (240 s)
        /// decides whether a table's stored time is recent enough for that table to count.
        /// </summary>
        public static TimeSpan MinInactiveInterval = TimeSpan.FromSeconds(360);
        public static TimeSpan MaxHandInterval = TimeSpan.FromSeconds(240);

        public static double GetAveragePlayedTables(IEnumerable<ReportHandData> handGraphDatas, out TimeSpan timePlayed)
        {
            var tableDateTime = new Dictionary<int, DateTime>();
            TimeSpan totalTables;
            totalTables = new TimeSpan();
            timePlayed = new TimeSpan();
            DateTime? lastDate = null;
            foreach (var handGraphData in handGraphDatas)
            {
                tableDateTime.AddOrSet(handGraphData.TableNameMask, handGraphData.Date);
                if (lastDate == null)
                    lastDate = handGraphData.Date;
                else
                {
                    var delta = handGraphData.Date - lastDate.Value;
                    if (delta < MinInactiveInterval)
                    {
                        timePlayed += delta;
                        // Each counted gap is weighted by the number of tables whose stored time
                        // is within 240 s of the current hand, with a minimum of 1; for example,
                        // hands on two tables 60 s apart add 60 s weighted by 2, which is 120 s.
                        totalTables +=
                            delta.Multiply(
                                Math.Max(1,
                                    tableDateTime.Values.Count(x => handGraphData.Date - x < MaxHandInterval)));
                    }
                    lastDate = handGraphData.Date;
                }
            }
            // The result is a time-weighted average table count, so 120 s over 60 s gives 2.0.
            // With fewer than two items, or only long gaps, both values are zero and the double
            // division gives NaN.
            return (double)totalTables.Ticks / timePlayed.Ticks;
        }


        /// <summary>
        /// Uses the same gap rule as GetAveragePlayedTables without the table weighting; an empty
        /// sequence or a single date returns zero.
        /// </summary>
        public static TimeSpan GetTimePlayed(IEnumerable<DateTime> dates)
        {
            var timePlayed = new TimeSpan();
            DateTime? lastDate = null;
            foreach (var date in dates)
            {
                if (lastDate == null)
                    lastDate = date;
                else
                {
                    var delta = date - lastDate.Value;
                    if (delta < MinInactiveInterval)
                    {
                        timePlayed += delta;
                    }
                    lastDate = date;
                }
            }
            return timePlayed;
        }
    }
}
