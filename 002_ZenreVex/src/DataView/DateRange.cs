using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A span of time; both ends belong to it.
    /// </summary>
    public class DateRange
    {
        public DateTime Start { get; }

        public DateTime End { get; }

        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public bool Contains(DateTime date)
        {
            return date >= Start && date <= End;
        }
    }
}
