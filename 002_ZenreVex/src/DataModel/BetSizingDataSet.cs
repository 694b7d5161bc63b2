using System;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistic's counts per bet sizing option of its filter.
    /// </summary>
    [ProtoContract]
    public class BetSizingDataSet
    {
        /// <summary>
        /// One entry per sizing option seen; OverwriteList keeps the stored array as it is.
        /// </summary>
        [ProtoMember(1, OverwriteList = true)]
        public BetSizingStatData[] Datas = new BetSizingStatData[0];

        public BetSizingStatData GetData(int id)
        {
            return Datas.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// The sizing's value; no cases and no opportunities when it was never counted.
        /// </summary>
        public StatValue GetStatValue(int id)
        {
            return GetData(id)?.StatValue ?? StatValueHelper.GetStatValue(0, 0);
        }

        public NextHerosActionsStatData GetNexHerosAction(int id)
        {
            return GetData(id)?.NextHerosActions;
        }

        /// <summary>
        /// Counts one spot of the sizing. For a case its profit is added and, unless the player
        /// folded, his next action: the action taken as a case and the other possible actions as
        /// opportunities (a raise only where one was possible).
        /// </summary>
        public void Increment(int id, bool isCase, bool isOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            var data = GetOrCreateData(id);
            data.Cases += isCase ? 1 : 0;
            data.Opps += isOpp ? 1 : 0;

            if (!isCase)
                return;

            data.ActionProfit += actionProfit;
            if (hitedActionType == ActionTypes.Fold || nextHerosAction == null)
                return;

            var next = data.NextHerosActions ?? (data.NextHerosActions = new NextHerosActionsStatData());
            next.Increment(nextHerosAction.Type, true, true);
            foreach (var analog in nextHerosAction.Type.GetAnalogActionTypes())
            {
                if (analog != ActionTypes.Raise || nextHerosAction.IsRaisePossible)
                    next.Increment(analog, false, true);
            }
        }

        public BetSizingDataSet AddData(BetSizingDataSet other)
        {
            foreach (var data in other.Datas)
            {
                var own = GetData(data.Id);
                if (own != null)
                    own.AddData(data);
                else
                    Add(data.Clone());
            }
            return this;
        }

        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet { Datas = Datas.Select(x => x.Clone()).ToArray() };
        }

        private BetSizingStatData GetOrCreateData(int id)
        {
            var data = GetData(id);
            if (data == null)
            {
                data = new BetSizingStatData { Id = id };
                Add(data);
            }
            return data;
        }

        private void Add(BetSizingStatData data)
        {
            var datas = Datas;
            Array.Resize(ref datas, datas.Length + 1);
            datas[datas.Length - 1] = data;
            Datas = datas;
        }
    }
}
