/*
 * AddData sums another sizing's counts, profit and next actions into this one, and Clone gives a
 * copy whose next actions are separate from the original's.
 */
using ProtoBuf;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistic's counts for one bet sizing option of its filter (BetSizingOption.IdShort).
    /// </summary>
    [ProtoContract]
    public class BetSizingStatData
    {
        [ProtoMember(1)] public int Id;
        [ProtoMember(2)] public int Cases;
        [ProtoMember(3)] public int Opps;
        [ProtoMember(4)] public double ActionProfit;
        [ProtoMember(5)] public NextHerosActionsStatData NextHerosActions;

        /// <summary>
        /// Worked out on each read, so it always matches the current Cases and Opps.
        /// </summary>
        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opps);

        public BetSizingStatData AddData(BetSizingStatData other)
        {
            Cases += other.Cases;
            Opps += other.Opps;
            ActionProfit += other.ActionProfit;
            // The next actions are made only when the other data has some, so a data that never
            // had any keeps them null.
            if (other.NextHerosActions != null)
                (NextHerosActions ?? (NextHerosActions = new NextHerosActionsStatData())).AddData(other.NextHerosActions);
            return this;
        }

        public BetSizingStatData Clone()
        {
            var clone = (BetSizingStatData)MemberwiseClone();
            clone.NextHerosActions = NextHerosActions?.Clone();
            return clone;
        }
    }
}
