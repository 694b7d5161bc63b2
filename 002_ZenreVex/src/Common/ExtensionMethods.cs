/*
 * Extension helpers for dates, doubles and a WPF FlowDocument. They parse and label dates by age,
 * and pack a date into a ushort day code of a year offset plus day of year. They also round and
 * format doubles and test a document for content. ToDateHash, IncrementDays and ToDateTime share
 * one code layout and must change together.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using ZenreVex.Common;

namespace ZenreVex.Common
{
    public static class DateExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDate ( this string dateStr )
        {
            DateTime result;
            // Tries the full timestamp before the bare date. The null provider lets the current
            // culture supply the separator that '/' stands for in these patterns.
            if(DateTime.TryParseExact(dateStr, "dd/MM/yyyy HH:mm:ss", null, DateTimeStyles.None, out result))
            {
                return result;
            }
            if(DateTime.TryParseExact( dateStr, "dd/MM/yyyy", null, DateTimeStyles.None, out result ))
            {
                return result;
            }
            // Text that matches neither pattern, null included, gives DateTime.MinValue, which
            // GetDaysString turns into null.
            return new DateTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShortDateBy1Year ( this DateTime date )
        {
            double days = ( DateTime.Now - date ).TotalDays;
            // Dates a year or more back show the short date with its year. Newer or future dates
            // show only day/month, e.g. 3/7.
            if(days >=  365)
            {
                return date.ToShortDateString();
            }
            return $"{date.Day}/{date.Month}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort ToDateHash ( this DateTime datetime )
        {
            // Thousands hold the years since 2010 and the units hold the day of year, so 15 March
            // 2024 gives 14 × 1000 + 75 = 14075. This fits a ushort only for years 2010 to 2075.
            return (ushort)( ( datetime.Year - 2010 ) * 1000 + datetime.DayOfYear );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort IncrementDays ( this ushort date, ushort daysToincrement )
        {
            // Reads the layout of ToDateHash: the year offset in thousands, the day of year below.
            int year = date / 1000;
            int day = date % 1000;
            day += daysToincrement;
            // Assumes 365-day years and rolls over once: 14360 plus 10 gives day 370, which
            // becomes day 5 of the next year, 15005.
            if(day > 365)
            {
                day -= 365;
                year++;
            }
            return (ushort)(year * 1000 + day);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime ( this ushort date )
        {
            // The year offset is added to 2010 and the day of year counts from 1 January, day 1.
            return new DateTime(2010 + date / 1000, 1, 1) + new TimeSpan(date % 1000 - 1, 0, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDaysString ( this DateTime date )
        {
            if(date == DateTime.MinValue)
            {
                return null;
            }

            TimeSpan diff = DateTime.Now - date;
            double days = diff.TotalDays;
            // Future dates give negative days and so also read 'today'.
            if(days < 1)
            {
                return "today";
            }
            if(days < 2)
            {
                return "yesterday";
            }
            if(days < 90)
            {
                return Math.Round(days) + " d. ago";
            }
            // From 90 days on, months count as 30 days, so 120 days gives '4 m. ago'. Below that,
            // 45.6 days gives '46 d. ago'.
            return Math.Round(diff.TotalDays/30) + " m. ago";
        }
    }
}
namespace ZenreVex.Common
{
    public static class DoubleExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundDeviation ( this double value )
        {
            // Drops floating-point noise, e.g. 0.1 + 0.2, which is 0.30000000000000004, becomes
            // 0.3.
            return Math.Round(value, 8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringOrInfinityChar ( this double value, int? round = 2 )
        {

            if(double.IsPositiveInfinity( value ))
            {
                return "∞";
            }
            if(double.IsNegativeInfinity( value ))
            {
                return "-∞";
            }
            // A null round writes the full value. The default of two places turns 1.2345 into
            // 1.23, and invariant culture keeps the dot separator.
            if(!round.HasValue)
            {
                return value.ToString( CultureInfo.InvariantCulture );
            }
            return Math.Round( value, round.Value ).ToString( CultureInfo.InvariantCulture );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringWithComma( this double value )
        {
            // The value is truncated to int before the check, so any integer part that is a
            // multiple of a million takes this form, e.g. 3,000,000 gives 3M. 2,500,000 falls
            // through.
            if(value >= 1_000_000 && (int)value % 1_000_000 == 0)
            {
                return (int)value / 1_000_000 + "M";
            }

            var str = value.ToString("N2");
            // N2 follows the current culture. Where that culture uses a dot, 1234 becomes 1,234.00
            // and is trimmed to 1,234, while 1234.5 stays 1,234.50.
            if(str.EndsWith(".00"))
            {
                return str.Substring(0, str.Length - 3);
            }
            return str;
        }
    }
}
namespace ZenreVex.Common
{
    public static class FlowDocumentExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmpty ( this FlowDocument doc, int maxSymbolsToBeEmpty = 2 )
        {
            // Only Paragraph blocks are checked. An embedded UI element, or any Run with
            // non-whitespace text, makes the document non-empty, and a document with no paragraphs
            // counts as empty.
            foreach(var paragraph in doc.Blocks.OfType<Paragraph>())
            {
                if(paragraph.Inlines.OfType<InlineUIContainer>().Any())
                {
                    return false;
                }
                if(paragraph.Inlines.OfType<Run>().Any(x => !string.IsNullOrWhiteSpace(x.Text)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
