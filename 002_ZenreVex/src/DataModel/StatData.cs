/*
 * Accumulates one filter's statistics over played hands: how often an action was taken versus
 * possible, showdown results, counts against the hero, the profit's sum, mean and spread, and
 * optional nested sets for preflop and postflop diagrams, board groups, next actions, bet sizing
 * and date buckets. Update folds one checked hand into the object, while AddData merges another
 * StatData into this one, cloning nested sets this object lacks and combining those it has. Nested
 * sets stay null until a Get accessor creates them, so code reading the fields directly must allow
 * for null. The ProtoMember numbers identify each field in the serialized form, so changing one
 * stops earlier data from reading back correctly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class StatData
    {
        /// <summary>
        /// Hands where the filtered action was taken; it divides the won and showdown rates and
        /// weights the profit mean when merging.
        /// </summary>
        [ProtoMember(1)]
        public int Cases;
        /// <summary>
        /// Hands where the filtered action was possible; StatValue and StatValueDouble divide Cases
        /// by it.
        /// </summary>
        [ProtoMember(2)]
        public int Opportunities;
        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;
        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;
        /// <summary>
        /// Counted only for hands where checkData.IsVsHero is set.
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;
        [ProtoMember(6)]
        public int VsHeroOpps;

        /// <summary>
        /// Date buckets matched by StartDate on merge and by date range on update; old ones are
        /// dropped by CleanOldStatData.
        /// </summary>
        [ProtoMember(7)]
        public List<StatDataPeriodical> StatDatasByPreriod;
        /// <summary>
        /// Holds one entry per BoardGroupId as long as entries are added through GetOrCreate or
        /// AddData's id matching.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;
        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        [ProtoMember(10)]
        public int WonHandCases;
        [ProtoMember(11)]
        public int WentToSdCases;
        [ProtoMember(12)]
        public int WonHandAtSdCases;

        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Sum of the profit of every case, fold cases included.
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;

        /// <summary>
        /// Running mean, moved only by non-fold cases in Update but weighted by the whole Cases
        /// count.
        /// </summary>
        [ProtoMember(15)]
        public float ActionProfitAverage;

        /// <summary>
        /// Population standard deviation, the square root of the mean squared distance from
        /// ActionProfitAverage.
        /// </summary>
        [ProtoMember(16)]
        public float ActionProfitDispersion;

        /// <summary>
        /// Adds the other object's counters and nested data into this one and returns this for
        /// chaining; the source is not changed because missing sets are cloned.
        /// </summary>
        public StatData AddData(StatData statData)
        {
            ActionProfit += statData.ActionProfit;

            var newCases = statData.Cases;

            // Guards the weighted mean against dividing by zero when both sides have no cases; the
            // mean and spread are then left untouched.
            if (Cases + newCases > 0)
            {
                // Weighted mean, e.g. 2 cases averaging 10 and 3 averaging 20 give (60 + 20) / 5 =
                // 16.
                var newActionProfitAverage = (statData.ActionProfitAverage * newCases + ActionProfitAverage * Cases) / (newCases + Cases);
                // Runs before ActionProfitAverage is overwritten because the merge formula needs
                // both old means.
                ActionProfitDispersion = GetMergedDispersion(ActionProfitDispersion, ActionProfitAverage, Cases, statData.ActionProfitDispersion, statData.ActionProfitAverage, newCases,
                    newActionProfitAverage);

                ActionProfitAverage = newActionProfitAverage;
            }

            // Counts are added only after the mean and spread, since those formulas need each
            // side's count before the merge.
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            if (statData.PreflopDiagramData != null)
            {
                if (PreflopDiagramData == null)
                {
                    // Cloned rather than shared so that later merges into this object do not
                    // change the source's diagram.
                    PreflopDiagramData = statData.PreflopDiagramData.Clone();
                }
                else
                {
                    PreflopDiagramData.AddData(statData.PreflopDiagramData);
                }
            }

            if (statData.PostflopDiagramData != null)
            {
                if (PostflopDiagramData == null)
                {
                    PostflopDiagramData = statData.PostflopDiagramData.Clone();
                }
                else
                {
                    PostflopDiagramData.AddData(statData.PostflopDiagramData);
                }
            }

            if (statData.BoardStatDatas != null)
            {
                if (BoardStatDatas == null)
                {
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var otherBoardStatData in statData.BoardStatDatas)
                    {
                        // Entries are matched by BoardGroupId; an unmatched group is appended as a
                        // clone.
                        var boardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
                        if (boardStatData != null)
                        {
                            boardStatData.AddData(otherBoardStatData);
                        }
                        else
                        {
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        }
                    }
                }
            }

            if (statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas == null)
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                else
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
            }

            if (statData.BetSizingDataSet != null)
            {
                if (this.BetSizingDataSet == null)
                {
                    this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
                }
                else
                {
                    this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
                }
            }

            if (statData.StatDatasByPreriod != null)
            {
                if (StatDatasByPreriod == null)
                {
                    StatDatasByPreriod = statData.StatDatasByPreriod.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var otherStatDataByPeriod in statData.StatDatasByPreriod)
                    {
                        // Buckets merge only on an exactly equal StartDate, not on overlapping
                        // ranges, so differently aligned buckets are kept side by side.
                        var statsData = StatDatasByPreriod.FirstOrDefault(x => x.StartDate == otherStatDataByPeriod.StartDate);
                        if (statsData != null)
                        {
                            statsData.AddData(otherStatDataByPeriod);
                        }
                        else
                        {
                            StatDatasByPreriod.Add(otherStatDataByPeriod.Clone());
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Adds only the plain counters, leaving the profit figures and every nested set as they
        /// were.
        /// </summary>
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }

        /// <summary>
        /// Records one checked hand; insert is passed through to the diagram AddHand calls.
        /// </summary>
        public StatData Update(CheckFilterData checkData, bool insert = true)
        {
            // A hand that was not an opportunity changes nothing, not even the date buckets or
            // showdown counts.
            if (!checkData.HitCaseOpp.Opp)
                return this;

            // Everything inside needs HitedAction; without it only the date buckets, showdown
            // counters and Cases/Opportunities below are updated.
            if (checkData.HitedAction != null)
            {
                if (checkData.HitCaseOpp.Case)
                {
                    // Fold profits go into the sum but, by the check below, not into the mean or
                    // spread.
                    ActionProfit += (float)checkData.ActionProfit;
                    if (checkData.HitedAction.Type != ActionTypes.Fold)
                    {
                        // With no earlier cases, the sum just incremented is taken as the mean and
                        // the spread starts at zero.
                        if (Cases == 0)
                        {
                            ActionProfitAverage = ActionProfit;
                            ActionProfitDispersion = 0;
                        }
                        else
                        {
                            // Returns the new spread and writes the new mean through the out
                            // argument; Cases still holds the count before this hand because it is
                            // only incremented at the end of Update.
                            ActionProfitDispersion = GetIncrementedDispersion(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out ActionProfitAverage);
                        }
                    }
                }

                // A known-cards, non-fold preflop hand goes into the diagram when it is a case, or
                // when a second diagram is built and the hero's last action in the filter differs
                // from the hit action.
                if (checkData.IsPreflopFilter && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != ActionTypes.Fold &&
                    (checkData.HitCaseOpp.Case || (checkData.LastHerosActionTypeInFilter.HasValue && checkData.LastHerosActionTypeInFilter != checkData.HitedActionType && checkData.Filter.BuildSecondDiagram)))
                {
                    // Takes sizing entries that are cases or whose option is a fold or call, so
                    // fold and call sizings are drawn even when not a case.
                    var sizingIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.Fold || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);

                    var upload = new Action<int>(i => GetPreflopDiagramData().AddHand(checkData.PlayerInHand.PocketCards, checkData.Hand.IdInDatabase, insert, checkData.IsVsHero, checkData.Hand.DatePlayed.ToDateHash(),
                        checkData.HitedActionType == ActionTypes.Raise, i, checkData.ActionProfit));

                    // With no matching sizing the hand is stored once under id 0; otherwise it is
                    // stored once per sizing id.
                    if (!sizingIds.Any())
                        upload(0);
                    else
                        foreach (var sizingId in sizingIds)
                        {
                            upload(sizingId);
                        }
                }

                //  Preflop diagram
                if (checkData.IsPreflopFilter)
                {
                    // Raise stats count only when raising was possible or done, while call stats
                    // count on every preflop hit.
                    if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
                    {
                        GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                    }

                    //  Increment call diagram stats
                    GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
                }

                //  Add or increment cases for postflop diagram
                if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
                {
                    // Unlike preflop, only sizing entries that are cases are used here.
                    var sizingIds = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);

                    var upload = new Action<int>(id => GetPostflopDiagramData().AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert, checkData.IsVsHero, checkData.HitedBoardGroups,
                        checkData.Hand.DatePlayed.ToDateHash(), id, checkData.ActionProfit));

                    if (!sizingIds.Any())
                        upload(0);
                    else
                        foreach (var sizingId in sizingIds)
                            upload(sizingId);
                }

                if (checkData.HitedBoardGroups != null)
                {
                    foreach (var hitedBoardGroup in checkData.HitedBoardGroups)
                    {
                        // Finds or adds the entry for this group, keeping one entry per group id.
                        var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);

                        boardStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;
                        // Opp is true here because of the early return, so every hit group gains
                        // one opportunity.
                        boardStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;

                        var nextActionData = boardStatData.GetNextHerosActionsStatData();

                        if (checkData.HitCaseOpp.Case)
                        {
                            boardStatData.ActionProfit += checkData.ActionProfit;
                        }

                        if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
                        {
                            // The hero's actual next action counts as both case and opportunity,
                            // while each analog type counts only as an opportunity; a raise analog
                            // is skipped when raising was not possible.
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                    nextActionData.Increment(x, false, true);
                            });
                        }
                    }
                }

                // Next-action stats cover only non-fold cases; the first Increment argument
                // separates the hero's next action (true) from the villain's reply (false).
                if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.Fold)
                {
                    var nextActionData = GetNextActionStatDatas();

                    if (checkData.NextHerosActionType.HasValue)
                    {
                        nextActionData.Increment(true, checkData.NextHerosActionType.Value, true, true);
                        checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                        {
                            if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                nextActionData.Increment(true, x, false, true);
                        });
                    }

                    if (checkData.NextVillainsActionType.HasValue)
                    {
                        // After a bet or raise answered by a check or bet, the villain's reply is
                        // stored as a fold, with call and raise as opportunities only.
                        if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet) &&
                            (checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
                        {
                            nextActionData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionData.Increment(false, ActionTypes.Call, false, true);
                            nextActionData.Increment(false, ActionTypes.Raise, false, true);
                        }
                        else
                        {
                            nextActionData.Increment(false, checkData.NextVillainsActionType.Value, true, true);
                            checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                                    nextActionData.Increment(false, x, false, true);
                            });
                        }
                    }
                    else
                    {
                        // When no villain action follows, the same fold entry is made unless the
                        // hit action was a call that was almost all-in.
                        if (checkData.HitedAction.Type != ActionTypes.Call || !checkData.HitedAction.IsAlmostAllin)
                        {
                            nextActionData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionData.Increment(false, ActionTypes.Call, false, true);
                            nextActionData.Increment(false, ActionTypes.Raise, false, true);
                        }
                    }
                }

                // Every sizing entry is passed on, whether case or not, with its own case and
                // opportunity flags.
                foreach (var sizingData in checkData.BetSizingData)
                {
                    GetOrCreateBetSizingDataSet().Increment(sizingData.Id, sizingData.Case, sizingData.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                }

                //  Set statistics
                if (checkData.IsVsHero)
                {
                    IncrementVsHeroStat(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
                }
            }

            // Date buckets are kept only when a positive retention in days is set.
            if (checkData.DaysToKeepExtraStat > 0)
            {
                IncrementPeridicalStat(checkData.Hand.DatePlayed, checkData.DaysToKeepExtraStat, checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
            }

            // Showdown counters grow only for cases, so their rates are shares of Cases, or of
            // WentToSdCases for the won-at-showdown rate.
            if (checkData.HitCaseOpp.Case)
            {
                WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
                WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
                WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
            }

            // Done last so that the mean and spread above used the count before this hand.
            IncrementCasesPostlopFlop(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }


        #region Stat data for cases diagram and treeview

        #region Stat value functions

        /// <summary>
        /// Adds one sample to a mean and spread in place. For example, 1 case with mean 10 and
        /// spread 0 plus a profit of 20 gives mean (10 + 20) / 2 = 15, difference 5, and spread
        /// sqrt((1 * (0 + 25) + 25) / 2) = 5.
        /// </summary>
        private static float GetIncrementedDispersion(double ActionProfitDispersion, int Cases, double currProfit, double ActionProfitAverage, out float newActionProfitAverage)
        {
            newActionProfitAverage = (float)(1.0 / (Cases + 1) * (ActionProfitAverage * Cases + currProfit));
            var diffAve = newActionProfitAverage - ActionProfitAverage;
            return (float)Math.Sqrt(1.0 / (Cases + 1) * (Cases * (ActionProfitDispersion * ActionProfitDispersion + diffAve * diffAve) + Math.Pow(currProfit - newActionProfitAverage, 2)));
        }

        /// <summary>
        /// Rebuilds each side's sum of squares as n times (spread squared plus mean squared) and
        /// takes the deviation around the joint mean. For 1 case at 10 and 1 at 20 with joint mean
        /// 15 this gives sqrt((100 + 400 - 2 * 15 * 30 + 2 * 225) / 2) = 5. The caller makes sure
        /// the counts sum above zero.
        /// </summary>
        private static float GetMergedDispersion(double ActionProfitDispersion, double ActionProfitAverage, int Cases, double statDataActionProfitDispersion, double statDataActionProfitAverage, int statDataCases,
            double newActionProfitAverage)
        {
            return (float)Math.Sqrt(
                1.0 / (Cases + statDataCases) *
                (Math.Pow(ActionProfitDispersion, 2) * Cases +
                 Math.Pow(ActionProfitAverage, 2) * Cases +
                 Math.Pow(statDataActionProfitDispersion, 2) * statDataCases +
                 Math.Pow(statDataActionProfitAverage, 2) * statDataCases -
                 2 * newActionProfitAverage *
                 (Cases * ActionProfitAverage + statDataCases * statDataActionProfitAverage) +
                 (Cases + statDataCases) * Math.Pow(newActionProfitAverage, 2)));
        }

        #endregion

        private void IncrementPeridicalStat(DateTime date, int daysToKeep, bool isCase, bool isOpp)
        {
            // Hands older than the retention period are not bucketed.
            if ((DateTime.Now - date).TotalDays > daysToKeep)
            {
                return;
            }
            var dateMask = date.ToDateHash();

            // Finds the bucket whose StartDate to EndDate range holds this date.
            var statDataPeriodical = GetStatDataByDatePlayedMask(dateMask);

            if (statDataPeriodical != null)
            {
                statDataPeriodical.Cases += (ushort)(isCase ? 1 : 0);
                statDataPeriodical.Opps += (ushort)(isOpp ? 1 : 0);
                return;
            }

            // A new bucket spans 2 days for a retention of 7 days or less and 5 days otherwise.
            GetStatDatasByPeriod().Add(new StatDataPeriodical
            {
                Cases = (ushort)(isCase ? 1 : 0),
                Opps = (ushort)(isOpp ? 1 : 0),
                StartDate = dateMask,
                EndDate = dateMask.IncrementDays((ushort)(daysToKeep <= 7 ? 2 : 5))
            });

            // Expired buckets are swept only when a new bucket is created, not on every hand.
            CleanOldStatData(daysToKeep);
        }

        /// <summary>
        ///     Remove old stat from statistic
        /// </summary>
        /// <param name="daysToKeep"></param>
        private void CleanOldStatData(int daysToKeep)
        {
            var now = DateTime.Now;
            // A bucket goes once its end date lies more than daysToKeep days in the past.
            GetStatDatasByPeriod().RemoveAll(x => (now - x.EndDate.ToDateTime()).TotalDays > daysToKeep);
        }

        private StatDataPeriodical GetStatDataByDatePlayedMask(int datePlayedMask)
        {
            return GetStatDatasByPeriod().FirstOrDefault(x => datePlayedMask.IsInRange(x.StartDate, x.EndDate));
        }

        private void IncrementBoardPublicStat(byte boardGroupId, int caseSum, int oppSum)
        {
            var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);

            // The whole update is skipped once the opportunities would reach short.MaxValue, so
            // cases and opportunities stay in step.
            if (boardStatData.Opportunites + oppSum >= short.MaxValue)
                return;

            boardStatData.Cases += (ushort)caseSum;
            boardStatData.Opportunites += (ushort)oppSum;
        }

        private void IncrementCasesPostlopFlop(bool isCase, bool isOpp)
        {
            Cases += isCase ? 1 : 0;
            Opportunities += isOpp ? 1 : 0;
        }

        private void IncrementVsHeroStat(bool isVsHero, bool isVsHeroOpp)
        {
            VsHeroCases += (ushort)(isVsHero ? 1 : 0);
            VsHeroOpps += (ushort)(isVsHeroOpp ? 1 : 0);
        }

        #endregion

        public bool IsEmpty()
        {
            return Cases == 0 && Opportunities == 0;
        }

        public bool IsDiagramDataEmpty()
        {
            // True when each diagram is either missing or reports itself empty.
            return (PreflopDiagramData == null || PreflopDiagramData.IsEmpty()) && (PostflopDiagramData == null || PostflopDiagramData.IsEmpty());
        }

        public IEnumerable<int> GetUngroupedHands()
        {
            return new List<int>();
        }

        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            // Creates and stores the diagram on first use, so callers never get null.
            return PreflopDiagramData ?? (PreflopDiagramData = new PreflopDiagramDataMemoryLight());
        }

        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            return PostflopDiagramData ?? (PostflopDiagramData = new PostflopDiagramDataMemoryLight());
        }

        /// <summary>
        ///     Value of opportunities percentage
        /// </summary>
        /// <returns></returns>
        public double? StatValueDouble()
        {
            // Percentage of opportunities taken, e.g. 3 cases out of 12 opportunities give 25;
            // null when there was no opportunity.
            if (Opportunities > 0)
            {
                return (double)Cases / Opportunities * 100;
            }
            return null;
        }

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opportunities);

        /// <summary>
        /// Won and showdown rates are taken over Cases, not Opportunities.
        /// </summary>
        public StatValue WonHandStatValue => StatValueHelper.GetStatValue(WonHandCases, Cases);

        public StatValue WentToSdStatValue => StatValueHelper.GetStatValue(WentToSdCases, Cases);

        /// <summary>
        /// Won-at-showdown is taken over hands that reached showdown.
        /// </summary>
        public StatValue WonAtSdStatValue => StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases);

        public StatValue VsHeroStatValue => StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps);

        public int AvailableHandsCount()
        {
            return 0;
        }

        public List<StatDataPeriodical> GetStatDatasByPeriod()
        {
            return StatDatasByPreriod ?? (StatDatasByPreriod = new List<StatDataPeriodical>());
        }

        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            return BoardStatDatas ?? (BoardStatDatas = new List<BoardGroupStatData>());
        }

        public NextActionStatDataSet GetNextActionStatDatas()
        {
            return NextActionsStatDatas ?? (NextActionsStatDatas = new NextActionStatDataSet());
        }

        /// <summary>
        /// Sums all date buckets into one result; with no bucket list it returns an all-zero
        /// result.
        /// </summary>
        public StatDatePreiodicalResult GetPeriodicalStatData()
        {
            if (StatDatasByPreriod == null)
                return new StatDatePreiodicalResult();

            var result = new StatDatePreiodicalResult();
            foreach (var statDataPeriodical in StatDatasByPreriod)
            {
                // Keeps the smallest StartDate seen, with 0 treated as not yet set.
                if (result.LatestDateMask > statDataPeriodical.StartDate || result.LatestDateMask == 0)
                    result.LatestDateMask = statDataPeriodical.StartDate;

                result.Cases += statDataPeriodical.Cases;
                result.Opps += statDataPeriodical.Opps;
                // Adds each bucket's length, e.g. two 2-day buckets give 4.
                result.Days += (int)(statDataPeriodical.EndDate.ToDateTime() - statDataPeriodical.StartDate.ToDateTime()).TotalDays;
            }
            return result;
        }

        /// <summary>
        /// Unlike GetBoardStatDatas this does not create the list, returning null when there is no
        /// list or no matching group.
        /// </summary>
        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            if (BoardStatDatas == null)
            {
                return null;
            }
            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            return this.BetSizingDataSet ?? (this.BetSizingDataSet = new BetSizingDataSet());
        }

        /// <summary>
        /// Totals over all date buckets as produced by GetPeriodicalStatData.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            public int Days;
            public int Cases;
            public int Opps;
            public ushort LatestDateMask;
        }

        /// <summary>
        /// Returns null unless postflop data exists and the filter names postflop groups; the proxy
        /// is linked back to this object through its StatData field.
        /// </summary>
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true)
        {
            if (PostflopDiagramData != null && filter.GetPostflopGroupsIds().Count > 0)
            {
                var proxy = PostflopDiagramData.GetDataForGroups(filter.GetPostflopGroupsIds(), handFilter, toSort);
                proxy.StatData = this;
                return proxy;
            }
            return null;
        }
    }
}
