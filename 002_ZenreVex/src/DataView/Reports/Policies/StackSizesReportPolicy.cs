/*
 * Groups report hands by starting stack measured in big blinds. Each hand goes to the first range,
 * in list order, whose Contains accepts its stack divided by its big blind. Two preset range lists
 * exist, one for cash games and one for tournaments. Either can be passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Reports.Policies
{
    public class StackSizesReportPolicy : IReportGroupPolicy
    {
        /// <summary>
        /// Searched in list order. Neighbouring ranges share a bound, such as 20, so the order
        /// settles a value on a shared bound if both ranges accept it.
        /// </summary>
        public List<Range> StacksizeRanges;
        public static List<Range> CashReportStacksizes;
        public static List<Range> TourneysReportStacksizes;

        static StackSizesReportPolicy()
        {
            CashReportStacksizes = new List<Range>(7)
            {
                new Range(0, 20),
                new Range(20, 40),
                new Range(40, 80),
                new Range(80, 120),
                new Range(120, 200),
                new Range(200, 300),
                new Range(300, double.PositiveInfinity)
            };

            TourneysReportStacksizes = new List<Range>(7)
            {
                new Range(0, 10),
                new Range(10, 15),
                new Range(15, 25),
                new Range(25, 40),
                new Range(40, 70),
                new Range(70, 100),
                new Range(100, double.PositiveInfinity)
            };
        }

        public StackSizesReportPolicy(List<Range> stacksizeRanges)
        {
            StacksizeRanges = stacksizeRanges;
        }

        public object GetGroup(ReportHandData reportHandData)
        {
            // A stack of 3000 with a 100 big blind is 30 big blinds, which falls in the 25–40
            // tournament range or the 20–40 cash range. A value no range accepts returns null as
            // its group.
            return StacksizeRanges.FirstOrDefault(x => x.Contains((double)reportHandData.InitialStackSize / (double)reportHandData.BBAmount, 0));
        }
    }
}
