using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The data of a statistic's preflop diagram: the hands with known cards by starting hand,
    /// and how often the player raised or called where he could.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        [ProtoMember(1)] public List<PreflopCellData> PreflopCellDatas = new List<PreflopCellData>();
        [ProtoMember(2)] public int RaiseCases;
        [ProtoMember(3)] public int RaiseOpps;
        [ProtoMember(4)] public int CallCases;
        [ProtoMember(5)] public int CallOpps;

        /// <summary>
        /// Puts the hand into the cell of its cards. With insert false the hand may be there
        /// already (the statistic is rebuilt), so it is added only when missing.
        /// </summary>
        public void AddHand(PocketCards cards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId, double actionProfit)
        {
            if (cards == null)
                return;

            var data = new PreflopCellData
            {
                HandId = handId,
                CellIndex = (byte)cards.GetPreflopCellNmb(),
                IsRaise = isRaise,
                IsVsHero = isVsHero,
                DateHash = dateHash,
                BetSizingId = betSizingId,
                ActionProfit = (float)actionProfit
            };
            if (insert || !PreflopCellDatas.Any(x => x.HandId == handId && x.BetSizingId == betSizingId))
                PreflopCellDatas.Add(data);
        }

        public void IncrementRaiseStat(bool isCase, bool isOpp)
        {
            RaiseCases += isCase ? 1 : 0;
            RaiseOpps += isOpp ? 1 : 0;
        }

        public void IncrementCallStat(bool isCase, bool isOpp)
        {
            CallCases += isCase ? 1 : 0;
            CallOpps += isOpp ? 1 : 0;
        }

        public bool IsEmpty()
        {
            return PreflopCellDatas.Count == 0 && RaiseOpps == 0 && CallOpps == 0;
        }

        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight other)
        {
            PreflopCellDatas.AddRange(other.PreflopCellDatas);
            RaiseCases += other.RaiseCases;
            RaiseOpps += other.RaiseOpps;
            CallCases += other.CallCases;
            CallOpps += other.CallOpps;
            return this;
        }

        public PreflopDiagramDataMemoryLight Clone()
        {
            var clone = (PreflopDiagramDataMemoryLight)MemberwiseClone();
            clone.PreflopCellDatas = PreflopCellDatas.ToList();
            return clone;
        }

        /// <summary>
        /// The chart's hands by cell, raises and calls apart; hands played against the hero only
        /// when includeVsHero. A hand is listed once per cell.
        /// </summary>
        public PreflopDiagramDataProxy GetDataProxy(bool isThreeBetOrMore, int limpCount, bool includeVsHero, bool[] actions)
        {
            var proxy = new PreflopDiagramDataProxy { IsThreeBetOrMore = isThreeBetOrMore, LimpCount = limpCount, Actions = actions };
            foreach (PreflopCellData cell in PreflopCellDatas)
            {
                if (cell.IsVsHero && !includeVsHero)
                    continue;

                Dictionary<byte, List<int>> hands = cell.IsRaise ? proxy.RaiseHands : proxy.CallHands;
                if (!hands.TryGetValue(cell.CellIndex, out List<int> list))
                    hands.Add(cell.CellIndex, list = new List<int>());
                if (!list.Contains(cell.HandId))
                    list.Add(cell.HandId);
            }

            return proxy;
        }

        /// <summary>
        /// Every hand of the chart once, newest first when newestFirst.
        /// </summary>
        public IEnumerable<int> GetHandsIdsAll(bool newestFirst)
        {
            IEnumerable<int> ids = PreflopCellDatas.Select(x => x.HandId).Distinct();
            return newestFirst ? ids.Reverse() : ids;
        }
    }
}
