using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// What the player did with his next action after the hit one: counts of folds, calls,
    /// raises, bets and checks, each out of the spots where that action was possible.
    /// </summary>
    [ProtoContract]
    public class NextHerosActionsStatData
    {
        [ProtoMember(1)] public int FoldCases;
        [ProtoMember(2)] public int FoldOpps;
        [ProtoMember(3)] public int CallCases;
        [ProtoMember(4)] public int CallOpps;
        [ProtoMember(5)] public int RaiseCases;
        [ProtoMember(6)] public int RaiseOpps;
        [ProtoMember(7)] public int BetCases;
        [ProtoMember(8)] public int BetOpps;
        [ProtoMember(9)] public int CheckCases;
        [ProtoMember(10)] public int CheckOpps;

        public StatValue HeroFoldsValue => StatValueHelper.GetStatValue(FoldCases, FoldOpps);
        public StatValue HeroCallsValue => StatValueHelper.GetStatValue(CallCases, CallOpps);
        public StatValue HeroRaisesValue => StatValueHelper.GetStatValue(RaiseCases, RaiseOpps);
        public StatValue HeroBetsValue => StatValueHelper.GetStatValue(BetCases, BetOpps);
        public StatValue HeroChecksValue => StatValueHelper.GetStatValue(CheckCases, CheckOpps);

        public bool HasOpps => FoldOpps + CallOpps + RaiseOpps + BetOpps + CheckOpps > 0;

        /// <summary>
        /// Counts one spot for the action: a case when it was taken, an opportunity when it was
        /// possible.
        /// </summary>
        public void Increment(ActionTypes action, bool isCase, bool isOpp)
        {
            var c = isCase ? 1 : 0;
            var o = isOpp ? 1 : 0;
            switch (action)
            {
                case ActionTypes.Fold: FoldCases += c; FoldOpps += o; break;
                case ActionTypes.Call: CallCases += c; CallOpps += o; break;
                case ActionTypes.Raise: RaiseCases += c; RaiseOpps += o; break;
                case ActionTypes.Bet: BetCases += c; BetOpps += o; break;
                case ActionTypes.Check: CheckCases += c; CheckOpps += o; break;
            }
        }

        public NextHerosActionsStatData AddData(NextHerosActionsStatData other)
        {
            FoldCases += other.FoldCases; FoldOpps += other.FoldOpps;
            CallCases += other.CallCases; CallOpps += other.CallOpps;
            RaiseCases += other.RaiseCases; RaiseOpps += other.RaiseOpps;
            BetCases += other.BetCases; BetOpps += other.BetOpps;
            CheckCases += other.CheckCases; CheckOpps += other.CheckOpps;
            return this;
        }

        public NextHerosActionsStatData Clone()
        {
            return (NextHerosActionsStatData)MemberwiseClone();
        }
    }
}
