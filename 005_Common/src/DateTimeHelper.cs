using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Date formats shared with the database, and earlier/later of two dates.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// .NET format of a timestamp written into SQL, e.g. "2024-03-05 7:04:09".
        /// </summary>
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";

        /// <summary>
        /// PostgreSQL to_char format that reads a timestamp back in the form Parse accepts.
        /// </summary>
        public const string SelectPgFormat = "YYYY-MM-DD HH24:MI:SS";

        /// <summary>
        /// Reads a date written by to_char with SelectPgFormat (or by Format_yyyy_mm_dd_H_mm_ss).
        /// </summary>
        public static DateTime Parse(string value)
        {
            return DateTime.ParseExact(value, Format_yyyy_mm_dd_H_mm_ss, CultureInfo.InvariantCulture);
        }

        public static DateTime Max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }

        public static DateTime Min(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }
    }
}
