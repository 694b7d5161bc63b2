/*
 * Defines the protobuf-serialized settings of a range report: ranges that a player's base stats
 * must fall within, a color marker, the IsFish and IsReg flags, a statistical expression, a room
 * and a popup profile. It also defines the header and data types that carry a report's player
 * counts and found players. BaseStatsRange.Hits tests one player's BaseStats against every range,
 * and the IsDefault methods tell whether settings are left untouched. ProtoMember numbers are wire
 * tags, so changing one stops previously saved data from reading back into that field.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{

    [ProtoContract]
    public class BaseStatsRange : IHasIsDefault
    {
        [ProtoMember(1)]
        public Range VpipRange = Range.ZeroTo100Instance;

        [ProtoMember(2)] public Range PfrRange = Range.ZeroTo100Instance;

        [ProtoMember(3)]
        public Range VpipPfrDifference = Range.ZeroTo100Instance;

        [ProtoMember(4)] public Range LimpRange = Range.ZeroTo100Instance;

        [ProtoMember(5)] public Range HandsRange = Range.ZeroToInfinity;

        public bool Hits(BaseStats stats)
        {
            if (stats == null)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            // Every range must contain its stat, and the third is checked against Vpip minus Pfr.
            // For example, Vpip 25 and Pfr 18 give 7, which must lie in VpipPfrDifference. Hands
            // are checked only after the other four pass.
            if (VpipRange.Contains(stats.Vpip) && PfrRange.Contains(stats.Pfr) &&
                VpipPfrDifference.Contains(stats.Vpip - stats.Pfr) && LimpRange.Contains(stats.Limp))
            {
                return HandsRange.Contains(stats.Hands);
            }

            return false;
        }

        public bool IsDefault()
        {
            // A percentage range counts as default when it contains the whole 0 to 100 range, so a
            // wider range passes too. The hands range must satisfy IsZeroToInf.
            return VpipRange.Contains(Range.ZeroTo100Instance) && PfrRange.Contains(Range.ZeroTo100Instance) &&
                VpipPfrDifference.Contains(Range.ZeroTo100Instance) && LimpRange.Contains(Range.ZeroTo100Instance) &&
                   HandsRange.IsZeroToInf;
        }
    }

    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)] public int GameTypeOptionId = 1;

        [ProtoMember(2)]
        public Guid ColorMarkerId = Guid.Empty;

        [ProtoMember(3)]
        public bool IsFish;

        [ProtoMember(4)]
        public bool IsReg;

        [ProtoMember(5)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        [ProtoMember(6)] public StatisticalExpression Expression = new StatisticalExpression();

        [ProtoMember(7)] public Rooms? Room;

        [ProtoMember(8)] public int PopupProfileId;

        public bool IsDefault()
        {
            // GameTypeOptionId, Room, PopupProfileId and the expression's content beyond its
            // filter count are not checked, so a report that differs only in those still counts as
            // default.
            if (ColorMarkerId != Guid.Empty)
            {
                return false;
            }

            if (IsFish || IsReg)
            {
                return false;
            }

            if (!this.BaseStatsRange.IsDefault())
            {
                return false;
            }

            return Expression.FiltersIds.Count == 0;
        }
    }

    [ProtoContract]
    public class RangeReportResultHeader
    {
        public RangeReportResultHeader()
        {
        }

        /// <summary>
        /// Found comes before processed here, while the tags number processed 2 and found 3.
        /// </summary>
        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
        }

        [ProtoMember(1)]
        public RangeReport Report;

        [ProtoMember(2)]
        public int PlayersProcessed;

        [ProtoMember(3)]
        public int PlayersFound;

        [ProtoMember(4)]
        public int PlayersLoaded;
    }

    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public List<NicknameRoom> FoundPlayers;

        /// <summary>
        /// Derived from the list rather than serialized; reading it while FoundPlayers is null
        /// throws NullReferenceException.
        /// </summary>
        public int PlayersFound => FoundPlayers.Count;

        [ProtoMember(2)]
        public int PlayersProcessed;

        [ProtoMember(3)]
        public GameTypeStatData Data;
    }

    public class RangeReportResult
    {
        public RangeReportResultHeader Header;

        public RangeReportResultData Data;
    }
}
