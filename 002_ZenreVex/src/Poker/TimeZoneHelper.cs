using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker {
    using System.Runtime.CompilerServices;

    public class TimeZoneHelper {
        /// <summary>
        /// Keys are matched as plain substrings anywhere in the text, not as whole words, so "CT"
        /// also matches inside "CCT" if that key has not already been replaced.
        /// </summary>
        private static readonly Dictionary<string, string> TimeZoneOffsets = new Dictionary<string, string> {
            {"UTC", "+0:00"}, //Coordinated Universal Time - Standard
            {"HST", "-10:00"}, //Hawaii-Aleutian Time
            {"AKT", "-09:00"},
            {"PT", "-08:00"}, // Pacific Time
            {"MT", "-07:00"},  //Mountain Time
            {"CT", "-06:00"},//Central Time
            {"ET", "-05:00"},//Eastern Time
            {"AT", "-04:00"}, //Atlantic Time
            {"NT", "-03:00"},   //Newfoundland Time
            {"ART", "-02:00"},
            {"BRT", "-01:00"}, //Brasilia Time
            {"WET", "+0:00"},  //Western European Time
            {"CET", "+01:00"},  //Central Europe Time
            {"EET", "+02:00"}, //Eastern Europe Time
            {"MSK", "+04:00"},
            {"IST", "+04:30"}, //Iran Standard Time
            {"CCT", "+08:00"}, //China Coast Time (UTC+08:00)
            {"JST", "+09:00"}, //Japan Standard Time (UTC+09:00)
            {"AWST", "+08:00"}, //Australian Western Standard Time
            {"ACST", "+09:30"}, //Australian Central Standard Time
            {"AEST", "+10:00"},//Australian Eastern Standard Time
            {"NZT", "+12"}
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceTimeZoneAbbr(string dateStr) {
            // Longest keys replace first so "AWST" is rewritten before "WST" or "ST" could match
            // inside it; shorter keys run after and may still match letters in the text left
            // behind.
            return TimeZoneOffsets
                .OrderByDescending(kv => kv.Key.Length)
                .Aggregate(dateStr, (current, kv) => current.Replace(kv.Key, kv.Value));
        }
    }
}
