/*
 * Sends each count to the hero side or the villain side, and sums or copies both sides together.
 */
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The next actions after the hit one, for the player (hero side) and for his villains.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet
    {
        /// <summary>
        /// Both sides exist from construction, so Increment, AddData and Clone use them without
        /// null checks.
        /// </summary>
        [ProtoMember(1)] public NextHerosActionsStatData Heros = new NextHerosActionsStatData();
        [ProtoMember(2)] public NextHerosActionsStatData Villains = new NextHerosActionsStatData();

        public void Increment(bool isHeros, ActionTypes action, bool isCase, bool isOpp)
        {
            (isHeros ? Heros : Villains).Increment(action, isCase, isOpp);
        }

        public NextActionStatDataSet AddData(NextActionStatDataSet other)
        {
            // The other set must have both sides too; each side is summed on its own.
            Heros.AddData(other.Heros);
            Villains.AddData(other.Villains);
            return this;
        }

        public NextActionStatDataSet Clone()
        {
            return new NextActionStatDataSet { Heros = Heros.Clone(), Villains = Villains.Clone() };
        }
    }
}
