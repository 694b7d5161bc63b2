using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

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

        /// <summary>
        /// Counts the player's play in a hand: every hand; VPIP and PFR out of the hands he acted
        /// in preflop (a call or raise is VPIP, a raise PFR); a limp (his first preflop action a
        /// call) out of his first actions with no raise before them, outside the big blind.
        /// </summary>
        public void Add(Hand hand, PlayerInHand player)
        {
            Hands++;
            var actions = hand.GetPlayersActionsOnStreet(player.Nickname, Streets.Preflop).ToList();
            if (actions.Count == 0)
                return;

            VpipOpps++;
            VpipCases += actions.Any(x => x.Type == ActionTypes.Call || x.Type == ActionTypes.Raise) ? 1 : 0;
            PfrCases += actions.Any(x => x.Type == ActionTypes.Raise) ? 1 : 0;
            if (player.Position != Positions.BB && player.PreflopActionFacing <= PreflopActionFacing.TwoOrMoreLimpers)
            {
                LimpOpps++;
                LimpCases += actions[0].Type == ActionTypes.Call ? 1 : 0;
            }
        }

        private static double Percent(int cases, int opps) => opps == 0 ? 0 : 100.0 * cases / opps;
    }
}
