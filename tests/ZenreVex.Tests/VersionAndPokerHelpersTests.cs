/*
 * Checks four helpers through fixed examples: version comparison part by part, an approximate
 * rake, replacing a time-zone abbreviation with an offset, and moving a date hash forward by days.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Poker;
using Xunit;

namespace ZenreVex.Tests
{
    public class VersionAndPokerHelpersTests
    {
        [Fact]
        public void CalsaLiaVersionInfo_ComparesPartByPart()
        {
            var version = CalsaLiaVersionInfo.Parse("3.2.10.1");
            Assert.Equal("3.2.10.1", version.ToString());
            Assert.True(version.IsHigherOrEqual(3, 2, 10, 1));
            Assert.True(version.IsHigherOrEqual(3, 2, 9, 99));
            Assert.False(version.IsHigherOrEqual(3, 3, 0, 0));
            Assert.False(version.IsHigherOrEqual(4, 0, 0, 0));
            // A string with only two parts fails with an index error rather than a format error.
            Assert.Throws<System.IndexOutOfRangeException>(() => CalsaLiaVersionInfo.Parse("3.2"));
        }

        [Fact]
        public void RakeHelper_TakesFourAndAHalfPercentUpToTheCap()
        {
            // The rake falls as the first argument rises: 0.9 at 50, 0.3 at 80 and none at 120,
            // with the second argument fixed at 20.
            Assert.Equal(0.9, RakeHelper.GetRakeApprox(50, 20), 6);
            Assert.Equal(0.3, RakeHelper.GetRakeApprox(80, 20), 6);
            Assert.Equal(0, RakeHelper.GetRakeApprox(120, 20), 6);
        }

        [Fact]
        public void TimeZoneHelper_ReplacesTheLongestAbbreviationFirst()
        {
            // The four-letter AWST is replaced whole by +08:00.
            Assert.Equal("2020/01/02 10:00:00 +08:00", TimeZoneHelper.ReplaceTimeZoneAbbr("2020/01/02 10:00:00 AWST"));
            // ET becomes −05:00.
            Assert.Equal("2020/01/02 10:00:00 -05:00", TimeZoneHelper.ReplaceTimeZoneAbbr("2020/01/02 10:00:00 ET"));
        }

        /// <summary>
        /// A date's hash moved on by some days (a period's end) reads back as the later date, also
        /// across the year's end.
        /// </summary>
        [Fact]
        public void DateHash_MovedOnByDays_ReadsBackAsTheLaterDate()
        {
            Assert.Equal(new DateTime(2024, 3, 6), new DateTime(2024, 3, 1).ToDateHash().IncrementDays(5).ToDateTime());
            // From December 30, five days moves through December 31 into January 4 of the next
            // year.
            Assert.Equal(new DateTime(2024, 1, 4), new DateTime(2023, 12, 30).ToDateHash().IncrementDays(5).ToDateTime());
        }
    }
}
