using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The filter of one report page (kept per report type in ConfigReports): a hand filter, a
    /// tournament filter and, for tournaments, the range of rebuys. A new filter lets every hand
    /// through.
    /// </summary>
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();

        [ProtoMember(3)]
        public Range RebuysRange = DefaultRebuysRange;

        /// <summary>
        /// Rebuys have no infinite right edge in the editor, so the default runs up to 100.
        /// </summary>
        private static Range DefaultRebuysRange => new Range(0, 100);

        public bool IsRebuysRangeDefault => RebuysRange == null || RebuysRange.Overlaps(DefaultRebuysRange, 0d);

        /// <summary>
        /// True when neither the hand filter, the tournament filter nor the rebuys range restricts
        /// anything.
        /// </summary>
        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }

        public bool Equals(ReportFilter other)
        {
            if (other == null)
                return false;

            return ReportHandDataFilter.Equals(other.ReportHandDataFilter) &&
                   TournamentInfoFilter.Equals(other.TournamentInfoFilter) &&
                   Equals(RebuysRange, other.RebuysRange);
        }

        public override bool Equals(object obj) => Equals(obj as ReportFilter);

        public override int GetHashCode() => 0;
    }
}
