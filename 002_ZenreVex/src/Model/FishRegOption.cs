using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    /// <summary>
    /// Which players of a game type count as regulars: those whose base statistics fall in
    /// RegStats. By default a regular plays at most 30 % of hands and raises most of them (VPIP
    /// minus PFR at most 10). Every range is a fresh instance, as loading writes into them.
    /// </summary>
    [ProtoContract]
    public class FishRegOption
    {
        [ProtoMember(1)]
        public BaseStatsRange RegStats = new BaseStatsRange
        {
            VpipRange = new Range(0, 30),
            PfrRange = new Range(0, 100),
            VpipPfrDifference = new Range(0, 10),
            LimpRange = new Range(0, 100),
            HandsRange = Range.ZeroToInf
        };

        public bool IsReg(BaseStats stats)
        {
            return stats != null && (RegStats ?? new BaseStatsRange()).Hits(stats);
        }
    }
}
