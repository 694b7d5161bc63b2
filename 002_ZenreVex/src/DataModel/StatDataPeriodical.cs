using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistic's counts over a few days, from StartDate to EndDate (date hashes, see
    /// DateExtensions.ToDateHash).
    /// </summary>
    [ProtoContract]
    public class StatDataPeriodical
    {
        [ProtoMember(1)] public ushort Cases;
        [ProtoMember(2)] public ushort Opps;
        [ProtoMember(3)] public ushort StartDate;
        [ProtoMember(4)] public ushort EndDate;

        public StatDataPeriodical AddData(StatDataPeriodical other)
        {
            Cases += other.Cases;
            Opps += other.Opps;
            return this;
        }

        public StatDataPeriodical Clone()
        {
            return (StatDataPeriodical)MemberwiseClone();
        }
    }
}
