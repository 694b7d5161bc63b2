/*
 * Holds one board group's counts; AddData folds another's counts, profit and next actions into
 * this one, and Clone copies it with its own next actions.
 */
using ProtoBuf;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistic's counts for the hands whose board fell into one board group (FilterGroup
    /// short id), with the profit of the cases and the player's next actions.
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData
    {
        [ProtoMember(1)] public byte BoardGroupId;
        [ProtoMember(2)] public int Cases;
        [ProtoMember(3)] public int Opportunites;
        [ProtoMember(4)] public double ActionProfit;
        [ProtoMember(5)] public NextHerosActionsStatData NextHerosActionsStatData;

        /// <summary>
        /// Leaves BoardGroupId and every count at 0.
        /// </summary>
        public BoardGroupStatData()
        {
        }

        public BoardGroupStatData(byte boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opportunites);

        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            // Creates the next actions on first use and keeps them, so callers get the same
            // instance every time.
            return NextHerosActionsStatData ?? (NextHerosActionsStatData = new NextHerosActionsStatData());
        }

        /// <summary>
        /// The group ids are not compared here, so callers must pair datas of the same group.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData other)
        {
            Cases += other.Cases;
            Opportunites += other.Opportunites;
            ActionProfit += other.ActionProfit;
            if (other.NextHerosActionsStatData != null)
                GetNextHerosActionsStatData().AddData(other.NextHerosActionsStatData);
            return this;
        }

        public BoardGroupStatData Clone()
        {
            // MemberwiseClone copies the counts and the id; the next actions are cloned on their
            // own so that adding into the copy leaves the original unchanged.
            var clone = (BoardGroupStatData)MemberwiseClone();
            clone.NextHerosActionsStatData = NextHerosActionsStatData?.Clone();
            return clone;
        }
    }
}
