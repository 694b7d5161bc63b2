/*
 * Keeps per-filter statistics and a hand count for one game type. Lookups and inserts first
 * convert the int filter id with GetFilterShortId. The two merge methods walk another instance's
 * entries by their stored short keys, change this instance and return it so calls can be chained.
 * A struct pairs a short id with its statistics so a rounded percentage of cases over
 * opportunities can be computed.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class GameTypeStatData
    {
        /// <summary>
        /// Keys are the short ids from GetFilterShortId, not the int filter ids that callers pass
        /// in.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<ushort, StatData> FiltersData;

        /// <summary>
        /// Total number of hands in which players
        /// performed certain actions that are used to collect statistics.
        /// </summary>
        [ProtoMember(2)]
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual StatData GetStatData(int filterId)
        {
            StatData statData;
            // Returns null when the filter has no entry, so callers must check the result before
            // reading it.
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData)) return statData;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStatData(int filterId, StatData statData)
        {
            // Dictionary.Add throws if the short id is already present, so each filter can be
            // added only once.
            FiltersData.Add(filterId.GetFilterShortId(), statData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetOpportunities(int filterId)
        {
            StatData statData;
            // A missing filter counts as zero opportunities rather than an error.
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData)) return statData.Opportunities;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData AddData(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> pair in gameTypeStatData.FiltersData)
            {
                StatData statData;
                // A missing key receives the incoming StatData object itself, so both instances
                // then share it and later merges into this one also change the source.
                if (FiltersData.TryGetValue(pair.Key, out statData)) statData.AddData(pair.Value);
                else FiltersData.Add(pair.Key, pair.Value);
            }
            this.HandsCount += gameTypeStatData.HandsCount;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData CombineWith(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> pair in gameTypeStatData.FiltersData)
            {
                StatData statData;
                if (FiltersData.TryGetValue(pair.Key, out statData))
                    statData.AddData(pair.Value);
                else
                {
                    // Unlike AddData, this fills a new StatData from the incoming one, so this
                    // instance never holds the other instance's object.
                    statData = new StatData();
                    statData.AddData(pair.Value);
                    FiltersData.Add(pair.Key, statData);
                }
            }
            HandsCount += gameTypeStatData.HandsCount;
            return this;
        }
    }

    [ProtoContract]
    public struct FilterStatData
    {
        public ushort FilterShortId;
        public StatData StatData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterStatData(ushort filterShortId, StatData statData)
        {
            this.FilterShortId = filterShortId;
            this.StatData = statData;
        }
    }

    public static class FilterStatDataExt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double StatValue(this FilterStatData statData)
        {
            if (statData.StatData.Cases == 0) return 0;
            // Math.Round rounds halves to even: 3 cases over 8 opportunities is 37.5 and becomes
            // 38, while 1 over 8 is 12.5 and becomes 12.
            return Math.Round((double)statData.StatData.Cases / (double)statData.StatData.Opportunities * 100d);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FilterStatData ToFsd(this StatData statData, ushort filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }
}
