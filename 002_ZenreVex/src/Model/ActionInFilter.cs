using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// One action a filter asks for: its type, whether the player or a villain makes it, from
    /// which positions, and further parameters (amounts, stack sizes, flags).
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        /// <summary>
        /// Written even for Fold (0).
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public ActionTypes Type;

        /// <summary>
        /// True when the action is the player's own, false when a villain makes it.
        /// </summary>
        [ProtoMember(2)]
        public bool IsPlayersAction;

        /// <summary>
        /// Positions allowed to make the action; 0 or all positions set no condition.
        /// </summary>
        [ProtoMember(3)]
        public Positions Positions;

        [ProtoMember(4)]
        public List<FilterStatRange> StatRanges = new List<FilterStatRange>();

        [ProtoMember(5)]
        public bool IsStatRangesAppliedToLeftVillains;

        /// <summary>
        /// Which villain the action belongs to when several are told apart; 0 is any.
        /// </summary>
        [ProtoMember(6)]
        public int PlayerId;

        /// <summary>
        /// Flags are stored as 1.0, bounds as their value; a missing key sets no condition.
        /// </summary>
        [ProtoMember(7)]
        public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();

        private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// True when nothing beyond the action type and side is asked for.
        /// </summary>
        public bool IsDefault()
        {
            return (Pars == null || Pars.Count == 0)
                   && (Positions == 0 || Positions == AllPositions)
                   && (StatRanges == null || StatRanges.Count == 0)
                   && !IsStatRangesAppliedToLeftVillains
                   && PlayerId == 0;
        }

        public override string ToString()
        {
            var who = IsPlayersAction ? "Player" : "Villain";
            var pars = Pars != null && Pars.Count > 0 ? $" ({string.Join(", ", Pars.Select(x => $"{x.Key}={x.Value}"))})" : null;
            return $"{who} {Type}{pars}";
        }
    }
}
