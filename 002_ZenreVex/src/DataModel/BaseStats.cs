using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's base preflop statistics from his hands: VPIP, PFR and limp counts.
    /// Percentages are 0 without opportunities.
    /// </summary>
    [ProtoContract]
    public class BaseStats
    {
        [ProtoMember(1)] public int Hands;
        [ProtoMember(2)] public int VpipCases;
        [ProtoMember(3)] public int VpipOpps;
        [ProtoMember(4)] public int PfrCases;
        [ProtoMember(5)] public int LimpCases;
        [ProtoMember(6)] public int LimpOpps;

        public double Vpip => Percent(VpipCases, VpipOpps);

        /// <summary>
        /// Preflop raises out of the same opportunities as VPIP.
        /// </summary>
        public double Pfr => Percent(PfrCases, VpipOpps);

        public double Limp => Percent(LimpCases, LimpOpps);

        private static double Percent(int cases, int opps) => opps == 0 ? 0 : 100.0 * cases / opps;
    }
}
