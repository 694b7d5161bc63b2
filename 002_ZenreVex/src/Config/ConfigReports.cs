/*
 * Stores report settings for cash and tournament reports in a lazily loaded shared object
 * serialized with protobuf: per-report filters and date ranges, the last chosen alias and player,
 * and which report kind was selected. Each getter and setter picks the cash or tournament
 * dictionary from a flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigReports : SingleFileObject<ConfigReports>
    {
        private static ConfigReports _i;

        [ProtoMember(1, IsRequired = true)]
        public bool IsCashReportsSelected;
        [ProtoMember(2)]
        public Dictionary<ReportTypes, ReportFilter> CashReportFilters = new Dictionary<ReportTypes, ReportFilter>();
        [ProtoMember(3)]
        public Dictionary<ReportTypes, ReportFilter> TournamentsReportFilters = new Dictionary<ReportTypes, ReportFilter>();
        /// <summary>
        /// Starts at 0 when no saved value is loaded.
        /// </summary>
        [ProtoMember(4)]
        public int LastSelectedAliasId = 0;
        /// <summary>
        /// Nullable, so having no player stays distinguishable from having a chosen one; it starts
        /// as null.
        /// </summary>
        [ProtoMember(5)]
        public NicknameRoom? LastSelectedPlayer = null;

        [ProtoMember(6)]
        public Dictionary<ReportTypes, ReportDateRange> CashReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();
        [ProtoMember(7)]
        public Dictionary<ReportTypes, ReportDateRange> TournamentsReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

        public static ConfigReports I
        {
            get { return _i ?? (_i = new ConfigReports().Load()); }
        }

        #region ToBuildReportOn (GetEnumerator)
        public bool ToBuildReportOn(NicknameRoom nicknameRoom)
        {
            return false;
        }
        #endregion


        #region Get/SetDateTime
        public ReportDateRange GetDateRange(ReportTypes reportType, bool isTournamentReport)
        {
            var dateTime = (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).GetValue(reportType);
            // When no range is stored for the report type, a new range set to all time is returned
            // but not put in the dictionary, so edits to it are kept only after SetDateRange.
            if (dateTime == null)
            {
                dateTime = new ReportDateRange();
                dateTime.AllTime = true;
            }
            return dateTime;
        }

        // do not Save here
        public void SetDateRange(ReportTypes reportType, ReportDateRange reportDateRange, bool isTournamentReport)
        {
            (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).AddOrSet(reportType, reportDateRange);
        }
        #endregion Get/SetDateTime

        #region Get/SetReportFilter
        public ReportFilter GetReportFilter(ReportTypes reportType, bool isTourney)
        {
            var reportFilter = (isTourney ? TournamentsReportFilters : CashReportFilters).GetValue(reportType);
            // A missing filter yields a fresh default ReportFilter that is not stored; pass it to
            // SetReportFilter to keep changes.
            if (reportFilter == null)
                reportFilter = new ReportFilter();

            return reportFilter;
        }

        // do not Save here
        public void SetReportFilter(ReportTypes reportType, bool isTourney, ReportFilter reportFilter)
        {
            // Unlike SetDateRange, the flag comes second here, so argument order differs between
            // the two setters.
            if (isTourney)
                TournamentsReportFilters.AddOrSet(reportType, reportFilter);
            else
                CashReportFilters.AddOrSet(reportType, reportFilter);
        }
        #endregion Get/SetReportFilter
    }
}
