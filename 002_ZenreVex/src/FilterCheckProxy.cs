/*
 * Decides whether a player's play in a parsed hand meets a filter. SetFilter builds the shared
 * state, the ordered non-default streets and the hand strength proxy, from the filter; every later
 * Check reads it. Check runs in three stages: hand options first, then streets (CheckStreets,
 * CheckStreet, CheckRow, and from there IsOpportunity, Hits, HitsConditions, HitsParameter,
 * HitsPossibleAmount), then hand strength. It merges the street and strength results into one
 * HitCaseOpp and adds details about the matched decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// A filter made ready for checking hands: its streets in order, its hand strength card as an
    /// expression over cells. The player's last action in a row of the filter is the decision the
    /// statistic counts: reaching it (with the filter's earlier actions done) is an opportunity,
    /// making it is a case. A filter whose hand strength asks for the player's cards counts, among
    /// its action cases with known cards, those that hold them.
    /// </summary>
    public class FilterCheckProxy
    {
        /// <summary>
        /// Absolute slack on double bounds: a lower bound of 2.5 accepts 2.4995. The BB bounds in
        /// HitsHandOption use 1e-9 instead.
        /// </summary>
        private const double Tolerance = 0.001;

        /// <summary>
        /// Parameters HitsConditions skips when it checks an opportunity. A player who faced the
        /// decision is then counted whatever size he chose, and the size decides only the case. The
        /// all-in flags are in this set too.
        /// </summary>
        private static readonly HashSet<ActionParameters> SizeParameters = new HashSet<ActionParameters>
        {
            ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight,
            ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight,
            ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight,
            ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight,
            ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight,
            ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight,
            ActionParameters.OnlyAllin, ActionParameters.ExcludeAllin
        };

        /// <summary>
        /// Non-default streets in Street order, or empty when there is no filter. CheckStreets
        /// relies on this order: a lower index means an earlier street.
        /// </summary>
        private List<StreetFilterOptions> streets;

        public FilterCheckProxy(Filter filter)
        {
            // Going through SetFilter means a null filter also leaves every field set.
            SetFilter(filter);
        }

        /// <summary>
        /// Null while the filter is not loaded; such a proxy hits nothing.
        /// </summary>
        public Filter BaseFilter { get; private set; }

        /// <summary>
        /// Null when the filter's hand strength card sets no condition.
        /// </summary>
        public HandStrengthProxy HandStrengthProxy { get; private set; }

        public bool IsPreflopFilter { get; private set; }

        /// <summary>
        /// A preflop range that is not full, or hand values in the hand strength card.
        /// </summary>
        public bool DependsOnHoleCards { get; private set; }

        /// <summary>
        /// Takes the filter's current conditions; holders of this proxy see them from now on.
        /// </summary>
        public void SetFilter(Filter filter)
        {
            // Every derived value is reset here so that no condition of an earlier filter is left
            // over. With BaseFilter null, Check returns data with no hit.
            BaseFilter = filter;
            if (filter == null)
            {
                streets = new List<StreetFilterOptions>();
                HandStrengthProxy = null;
                IsPreflopFilter = false;
                DependsOnHoleCards = false;
                return;
            }

            // Default streets are dropped, so they never make a hand fail. The sort is needed
            // because streets before the decision street must be hit in full.
            streets = filter.Streets.Where(x => !x.IsDefault()).OrderBy(x => x.Street).ToList();
            // A null HandStregth gives a null card, and so no proxy.
            HandStrengthProxy = CreateHandStrengthProxy(filter.HandStregth?.Card);
            IsPreflopFilter = filter.IsPreflopFilter();
            // Either a range that is not full or a cell with a hand value condition makes the
            // statistic count only hands whose cards are known (see Check).
            DependsOnHoleCards = (filter.HandStregth != null && !filter.HandStregth.IsFullPreflopRange)
                                 || (HandStrengthProxy != null && HandStrengthProxy.Cells.Values.Any(x => x.HasHandValueCondition));
        }

        /// <summary>
        /// The cells become keys c0c, c1c ... (none is part of another) joined by the card's
        /// operators; cells setting no condition are true.
        /// </summary>
        public static HandStrengthProxy CreateHandStrengthProxy(HandStrengthCard card)
        {
            // With no proxy, CheckHandStrength skips the card check entirely.
            if (card == null || card.IsEmpty)
                return null;

            var cells = new Dictionary<string, HandStrengthCardCell>();
            var expression = new System.Text.StringBuilder();
            // Set after each cell and cleared by each operator, so two cells in a row are joined
            // with " and ". Example: [cell A, Or, empty cell, cell B] gives "c0c or true and c1c".
            bool needsOperator = false;
            foreach (var item in card.Items)
            {
                if (item is HandStrengthCardOperator op)
                {
                    expression.Append(ToExpression(op.Operator, needsOperator));
                    needsOperator = false;
                }
                else if (item is HandStrengthCardCell cell)
                {
                    if (needsOperator)
                        expression.Append(" and ");
                    if (cell.IsEmpty)
                        expression.Append("true");
                    else
                    {
                        // Keys are numbered by cells.Count, so empty cells use no number. In the
                        // example, B is c1c.
                        string key = $"c{cells.Count}c";
                        cells.Add(key, cell);
                        expression.Append(key);
                    }
                    needsOperator = true;
                }
            }

            return new HandStrengthProxy(expression.ToString(), cells);
        }

        private static string ToExpression(HandStrengthOperators op, bool afterCell)
        {
            switch (op)
            {
                case HandStrengthOperators.And: return " and ";
                case HandStrengthOperators.Or: return " or ";
                case HandStrengthOperators.AndNot: return " and !";
                case HandStrengthOperators.OrNot: return " or !";
                // Any other operator is treated as a negation: " and !" after a cell keeps the
                // expression binary, and a bare "!" is used at the start.
                default: return afterCell ? " and !" : "!";
            }
        }

        /// <summary>
        /// The filter's verdict on the player's play in the hand. hs is made from the same hand;
        /// ranges decides the statistic ranges of the filter's actions (null: they always hold).
        /// </summary>
        public CheckFilterData Check(Hand hand, PlayerInHand player, HandAnylizerHs hs, ActionHitsRanges ranges)
        {
            // Filter, hand and player are filled in before any check, so every early return still
            // carries them with a default HitCaseOpp.
            var data = new CheckFilterData
            {
                Filter = BaseFilter,
                Hand = hand,
                PlayerInHand = player,
                IsPreflopFilter = IsPreflopFilter
            };
            // Hand options are checked first. If one fails, the hand is neither an opportunity nor
            // a case.
            if (BaseFilter == null || !HitsHandOptions(hand, player))
                return data;

            StreetResult actions = CheckStreets(hand, player, ranges);
            // A null street result means the hand is not an opportunity for the filter's actions.
            if (actions == null)
                return data;

            HitCaseOpp strength = CheckHandStrength(player, hs);

            // Hit depends on the actions alone. Opp and Case also need the hand strength.
            data.HitCaseOpp.Hit = actions.Case;
            if (DependsOnHoleCards)
            {
                // The opportunity is narrowed to action cases that have known cards. Example:
                // action case true and cards unknown gives strength.Opp false, so the hand drops
                // out. With known cards outside the range, Opp is true and Case is false.
                data.HitCaseOpp.Opp = actions.Case && strength.Opp;
                data.HitCaseOpp.Case = actions.Case && strength.Case;
            }
            else
            {
                data.HitCaseOpp.Opp = actions.Opp && strength.Opp;
                data.HitCaseOpp.Case = actions.Case && strength.Case;
            }

            // Decision is null when no row names the player's action, when there are no streets,
            // or when an OR match came from a street without one.
            ActionInHand hited = actions.Decision;
            if (hited != null)
            {
                data.HitedAction = hited;
                data.HitedActionType = hited.Type;
                data.LastHerosActionTypeInFilter = actions.Target.Type;
                // The next action is the first action by the same nickname after the matched one,
                // searched across all the hand's actions, not only its street.
                data.NextHerosAction = hand.GetAllActions().SkipWhile(x => x != hited).Skip(1).FirstOrDefault(x => x.Nickname == player.Nickname);
                data.NextHerosActionType = data.NextHerosAction?.Type;
                data.NextVillainsAction = hited.NextVpipedVillainsAction;
                data.NextVillainsActionType = data.NextVillainsAction?.Type;
                // Result in BB: AmountWonInHand plus the action's InvestmentInHand. Example: won
                // -10, invested 4, BB 2 gives -3. Without a positive BB the result is 0.
                data.ActionProfit = hand.BBAmount > 0 ? (player.AmountWonInHand + hited.InvestmentInHand) / hand.BBAmount : 0;

                string hero = hand.HeroPlayer?.Nickname;
                // True only when the hand has a hero other than the checked player, and the hero
                // either made the previous non-fold action or was still in the hand.
                data.IsVsHero = hero != null && hero != player.Nickname
                                && (hited.PreviousNonFoldAction?.Nickname == hero || hited.VillainsLeftInHand?.Contains(hero) == true);
            }

            return data;
        }

        /// <summary>
        /// Only the hand strength: the preflop range and the card (expression with opportunity
        /// as HandAnylizerHs sees it).
        /// </summary>
        public HitCaseOpp CheckHandStrength(PlayerInHand player, HandAnylizerHs hs)
        {
            // Both start as true, so a filter with no strength conditions passes every hand.
            var result = new HitCaseOpp { Case = true, Opp = true };
            HandStrength strength = BaseFilter?.HandStregth;
            // A full range, or one with no PreflopRange array, sets no preflop condition.
            if (strength != null && !strength.IsFullPreflopRange && strength.PreflopRange != null)
            {
                result.Opp = player.IsCardsKnown;
                // The range is indexed by the preflop cell number of the pocket cards; unknown
                // cards never make a case.
                result.Case = player.IsCardsKnown && strength.PreflopRange[player.PocketCards.GetPreflopCellNmb()];
            }

            if (HandStrengthProxy != null)
            {
                // The hs evaluator checks the card expression, and its result is ANDed in. Opp can
                // therefore also fail for a reason the card check finds.
                HitCaseOpp card = hs.CheckHandForFilter(HandStrengthProxy, player.Nickname);
                result.Opp &= card.Opp;
                result.Case &= card.Case;
            }

            // Hit has no meaning of its own here and simply mirrors Case.
            result.Hit = result.Case;
            return result;
        }

        #region Hand options

        private bool HitsHandOptions(Hand hand, PlayerInHand player)
        {
            // Every option must hold. Default options are skipped without looking at the
            // dictionary.
            return BaseFilter.IsHandOptionsDefault() || BaseFilter.HandOptions.All(x => HitsHandOption(x.Key, x.Value, hand, player));
        }

        private static bool HitsHandOption(HandOptionParameters parameter, double value, Hand hand, PlayerInHand player)
        {
            PlayerInHand hero = hand.HeroPlayer;
            switch (parameter)
            {
                // The BB bounds use 1e-9 rather than Tolerance.
                case HandOptionParameters.BBLeft: return hand.BBAmount >= value - 1e-9;
                case HandOptionParameters.BBRight: return hand.BBAmount <= value + 1e-9;
                // A hand without a hero player fails every hero position option, because a null
                // position equals no position.
                case HandOptionParameters.HeroOnBb: return hero?.Position == Positions.BB;
                case HandOptionParameters.HeroOnSB: return hero?.Position == Positions.SB;
                case HandOptionParameters.HeroOnSBOrBB: return hero?.Position == Positions.SB || hero?.Position == Positions.BB;
                case HandOptionParameters.ChipsumLeft: return hand.Chipsum >= value - Tolerance;
                case HandOptionParameters.ChipsumRight: return hand.Chipsum <= value + Tolerance;
                case HandOptionParameters.PlayersInHandLeft: return hand.Players.Count >= value;
                case HandOptionParameters.PlayersInHandRight: return hand.Players.Count <= value;
                // A nonzero value requires the flag to be true; zero requires it to be false.
                case HandOptionParameters.IsZoom: return hand.IsZoom == (value != 0);
                // The ante is taken in BB. Without a positive BB every ante bound fails.
                case HandOptionParameters.AnteLeft: return hand.BBAmount > 0 && hand.Ante / hand.BBAmount >= value - Tolerance;
                case HandOptionParameters.AnteRight: return hand.BBAmount > 0 && hand.Ante / hand.BBAmount <= value + Tolerance;
                case HandOptionParameters.FishOnBB: return hand.IsFishOnBb;
                case HandOptionParameters.FishOnSB: return hand.IsFishOnSb;
                case HandOptionParameters.FishOnSBorBB: return hand.IsFishOnBb || hand.IsFishOnSb;
                case HandOptionParameters.RegsOnBlinds: return !hand.IsFishOnBb && !hand.IsFishOnSb;
                case HandOptionParameters.SomebodyPostedBlindsOutOfQueue: return hand.SomebodyPostedBbOutOfQueue == (value != 0);
                // The value holds Positions flags as an int. Example: (int)(SB | BB) is hit by a
                // player on BB.
                case HandOptionParameters.PlayersPosition: return ((Positions)(int)value & player.Position) != 0;
                // The hidden bounds let the other game type through: tourneys pass the BB bound,
                // while cash hands and tourneys with unknown info pass the buy-in bound.
                case HandOptionParameters.BBHiddenRight: return hand.IsTourney || hand.BBAmount <= value + 1e-9;
                case HandOptionParameters.BuyInHiddenRight: return !hand.IsTourney || hand.TournamentInfo == null || hand.TournamentInfo.BuyInWithRake <= value + Tolerance;
                // Parameters not listed here set no condition.
                default: return true;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Opp and Case have the same meaning as in the statistic. Decision is the player's action
        /// matched to Target, the filter item that names it.
        /// </summary>
        private class StreetResult
        {
            public bool Opp;
            public bool Case;
            public ActionInHand Decision;
            public ActionInFilter Target;
        }

        /// <summary>
        /// Null when the hand is no opportunity. Without IsStreetsOR every street before the one
        /// of the player's last action in the filter must be hit in full, and the streets after it
        /// count for the case only.
        /// </summary>
        private StreetResult CheckStreets(Hand hand, PlayerInHand player, ActionHitsRanges ranges)
        {
            // With no streets, the whole hand is both an opportunity and a case, and there is no
            // decision.
            if (streets.Count == 0)
                return new StreetResult { Opp = true, Case = true };

            List<StreetResult> results = streets.Select(x => CheckStreet(hand, x, player, ranges)).ToList();

            if (BaseFilter.IsStreetsOR)
            {
                // OR mode takes the first street that is a case, otherwise the first street that
                // is an opportunity. If every street is null, the result is null.
                StreetResult hit = results.FirstOrDefault(x => x != null && x.Case) ?? results.FirstOrDefault(x => x != null && x.Opp);
                return hit;
            }

            // The decision street is the last street with a row naming the player's action. If no
            // street has one, the last street is used.
            int decisionIndex = streets.FindLastIndex(x => x.ActionRows.Any(r => r.Actions.Any(a => a.IsPlayersAction)));
            if (decisionIndex < 0)
                decisionIndex = streets.Count - 1;

            // Every street before the decision street must be a case; a null result there ends the
            // hand.
            for (int i = 0; i < decisionIndex; i++)
            {
                if (results[i] == null || !results[i].Case)
                    return null;
            }

            StreetResult decision = results[decisionIndex];
            if (decision == null || !decision.Opp)
                return null;

            // Later streets decide only the case. Example: a preflop raise by the player, then a
            // flop villain bet. The hand is an opportunity after the raise, and a case only if the
            // flop row hits too.
            return new StreetResult
            {
                Opp = true,
                Case = decision.Case && results.Skip(decisionIndex + 1).All(x => x != null && x.Case),
                Decision = decision.Decision,
                Target = decision.Target
            };
        }

        private static StreetResult CheckStreet(Hand hand, StreetFilterOptions options, PlayerInHand player, ActionHitsRanges ranges)
        {
            StreetData street = hand.GetStreetData(options.Street);
            // A missing street, or one the player never saw, gives null. Preflop is exempt from
            // the seen check.
            if (street == null || (options.Street != Streets.Preflop && player.LastSeenStreet < options.Street))
                return null;

            StreetDetails details = options.StreetDetails;
            // Street details bound the player count at the start of the street and the initial pot
            // in BB.
            if (details != null && ((details.InitialPlayersCountRange != null && !details.InitialPlayersCountRange.Contains(street.PlayersCount))
                                    || (details.InitialPotRange != null && !details.InitialPotRange.Contains(street.InitialPotInBB, Tolerance))))
                return null;

            List<ActionRow> rows = options.ActionRows.Where(x => !x.IsDefault()).ToList();
            // A street without conditional rows is hit by any hand that reaches it.
            if (rows.Count == 0)
                return new StreetResult { Opp = true, Case = true };

            List<StreetResult> results = rows.Select(x => CheckRow(hand, street, x, player, ranges)).Where(x => x != null).ToList();
            // Rows are alternatives: the first case wins, otherwise the first opportunity. If
            // every row gives null, so does the street.
            return results.FirstOrDefault(x => x.Case) ?? results.FirstOrDefault();
        }

        /// <summary>
        /// The row's actions in their order among the street's actions. Villains' actions the row
        /// does not name are passed over; the player's own actions are not: each must be the
        /// player's action the row names next. Villain actions after the player's last one in the
        /// row count for the case only, and must come before he acts again.
        /// </summary>
        private static StreetResult CheckRow(Hand hand, StreetData street, ActionRow row, PlayerInHand player, ActionHitsRanges ranges)
        {
            List<ActionInFilter> items = row.Actions;
            // targetIndex is the player's decision item. villains binds numbered villain items to
            // nicknames for this row only. A row that names no player's action starts out as an
            // opportunity, settled at the end.
            int targetIndex = items.FindLastIndex(x => x.IsPlayersAction);
            var villains = new Dictionary<int, string>();
            StreetResult result = targetIndex < 0 ? new StreetResult { Opp = true } : null;
            // index is the next row item still to be matched.
            int index = 0;

            foreach (ActionInHand action in street.Actions)
            {
                // Once every item is matched, the rest of the street is ignored.
                if (index >= items.Count)
                    break;

                ActionInFilter item = items[index];
                if (action.Nickname == player.Nickname)
                {
                    if (!item.IsPlayersAction)
                    {
                        // The player acted while a villain item was next. Past the target, the
                        // remaining villain items missed their turn, so the loop stops with Case
                        // false. Before the target, the row fails. In a row naming only villains,
                        // any action of the player fails the row.
                        if (targetIndex >= 0 && index > targetIndex)
                            break;
                        return null;
                    }

                    if (index == targetIndex)
                    {
                        // The opportunity ignores sizes. If the exact type or a size then fails,
                        // the result goes back as opportunity only.
                        if (!IsOpportunity(item, action, hand, player, ranges))
                            return null;
                        result = new StreetResult { Opp = true, Decision = action, Target = item };
                        if (!Hits(item, action, hand, player, ranges, false))
                            return result;
                    }
                    else if (!Hits(item, action, hand, player, ranges, false))
                        return null;

                    index++;
                }
                else if (!item.IsPlayersAction && HitsVillain(item, action, hand, ranges, villains))
                {
                    index++;
                }
            }

            // Null here means the player never reached the target.
            if (result == null)
                return null;

            result.Case = index >= items.Count;
            // For a row with no player's action, being an opportunity means being hit in full.
            if (targetIndex < 0)
                result.Opp = result.Case;
            return result.Opp ? result : null;
        }

        private static bool HitsVillain(ActionInFilter item, ActionInHand action, Hand hand, ActionHitsRanges ranges, Dictionary<int, string> villains)
        {
            // A nonzero PlayerId ties items to one villain. A bound id accepts only its nickname,
            // and an unbound id rejects nicknames already bound to another id. Example: after
            // villain 1 is bound to A, an action by A cannot fill villain 2.
            if (item.PlayerId != 0)
            {
                if (villains.TryGetValue(item.PlayerId, out string known) ? known != action.Nickname : villains.ContainsValue(action.Nickname))
                    return false;
            }

            // Conditions are checked against the acting villain, looked up by nickname.
            if (!Hits(item, action, hand, hand.GetPlayer(action.Nickname), ranges, false))
                return false;

            // The id is bound only after a hit, so an action that fails leaves no binding.
            if (item.PlayerId != 0)
                villains[item.PlayerId] = action.Nickname;
            return true;
        }

        /// <summary>
        /// The player faced the decision the item names: an action of the same kind was open to
        /// him (a raise only where raising was possible) and the spot's conditions hold; the
        /// item's sizes are left to the case.
        /// </summary>
        private static bool IsOpportunity(ActionInFilter item, ActionInHand action, Hand hand, PlayerInHand player, ActionHitsRanges ranges)
        {
            // An action of a like kind counts as facing the decision; the exact type is left to
            // Hits.
            if (!action.Type.IsAnalogueTo(item.Type))
                return false;
            // A filter raise counts only where raising was possible, unless the player did raise.
            if (item.Type == ActionTypes.Raise && action.Type != ActionTypes.Raise && !action.IsRaisePossible)
                return false;
            return HitsConditions(item, action, hand, player, ranges, true);
        }

        private static bool Hits(ActionInFilter item, ActionInHand action, Hand hand, PlayerInHand actor, ActionHitsRanges ranges, bool opportunity)
        {
            return action.Type == item.Type && HitsConditions(item, action, hand, actor, ranges, opportunity);
        }

        private static bool HitsConditions(ActionInFilter item, ActionInHand action, Hand hand, PlayerInHand actor, ActionHitsRanges ranges, bool opportunity)
        {
            // Positions 0 means any position.
            if (item.Positions != 0 && (item.Positions & action.Position) == 0)
                return false;

            // Each parameter must hit. Size parameters are skipped only for opportunity checks.
            if (item.Pars != null && item.Pars.Any(x => !(opportunity && SizeParameters.Contains(x.Key)) && !HitsParameter(x.Key, x.Value, action, hand, actor)))
                return false;

            if (ranges != null && item.StatRanges != null && item.StatRanges.Count > 0)
            {
                // The ranges apply either to every villain still in the hand or to the acting
                // player. An empty villain list passes.
                IEnumerable<string> players = item.IsStatRangesAppliedToLeftVillains
                    ? action.VillainsLeftInHand ?? new List<string>()
                    : new List<string> { action.Nickname };
                if (!players.All(x => ranges.Hits(item.StatRanges, x, hand)))
                    return false;
            }

            return true;
        }

        private static bool HitsParameter(ActionParameters parameter, double value, ActionInHand a, Hand hand, PlayerInHand actor)
        {
            // A nonzero value requires the named property to be true; zero requires it to be
            // false.
            bool flag = value != 0;
            switch (parameter)
            {
                case ActionParameters.IsFirstNonFoldActionOnStreet: return !a.NotFoldHappedBefore == flag;
                case ActionParameters.IsLastNonFoldActionOnStreet: return a.IsLastNotFoldActionOnStreet == flag;
                case ActionParameters.IsInPositionToEveryone: return a.IsInPositionToPlayersLeft == flag;
                case ActionParameters.IsOutOfPositionToEveryone: return a.IsOutOfPositionToPlayersLeft == flag;
                case ActionParameters.IsFirstPlayersActionOnStreet: return a.IsFirstPlayersActionOnStreet == flag;
                case ActionParameters.IsLastPlayersActionOnStreet: return a.IsLastPlayersActionOnStreet == flag;
                case ActionParameters.IsHeroByNickname: return a.IsHero == flag;
                case ActionParameters.IsNotHeroByNickname: return !a.IsHero == flag;
                case ActionParameters.OnlyAllin: return a.IsAlmostAllin == flag;
                case ActionParameters.ExcludeAllin: return !a.IsAlmostAllin == flag;
                case ActionParameters.IsReg: return a.IsReg == flag;
                case ActionParameters.IsFish: return a.IsFish == flag;
                case ActionParameters.IsFishOrAtLeast2RegsLeft: return a.IsFishOrAtLeast2RegsLeft == flag;
                case ActionParameters.ExcludeRegVsFish: return !a.IsRegVsFishAction == flag;
                case ActionParameters.IsRaisePossible: return a.IsRaisePossible == flag;
                case ActionParameters.IsHeroLeftInHand: return a.IsHeroLeftInHand == flag;
                case ActionParameters.IsCallAllinPossible: return a.IsCallAllinPossible == flag;
                case ActionParameters.IsCallNotAllinPossible: return a.IsCallNotAllinPossible == flag;
                case ActionParameters.IsRaiseNotAllinPossible: return a.IsRaiseNotAllinPossible == flag;

                case ActionParameters.AmountInBBLeft: return a.AmountEffInBB >= value - Tolerance;
                case ActionParameters.AmountInBBRight: return a.AmountEffInBB <= value + Tolerance;
                case ActionParameters.AmountToPotLeft: return a.AmountToPot >= value - Tolerance;
                case ActionParameters.AmountToPotRight: return a.AmountToPot <= value + Tolerance;
                case ActionParameters.AmountToInitialPotLeft: return a.AmountToInitialPot >= value - Tolerance;
                case ActionParameters.AmountToInitialPotRight: return a.AmountToInitialPot <= value + Tolerance;
                case ActionParameters.AmountInMLeft: return a.AmountEffInM >= value - Tolerance;
                case ActionParameters.AmountInMRight: return a.AmountEffInM <= value + Tolerance;
                case ActionParameters.AmountToPrevActionLeft: return a.AmountToPrevAction >= value - Tolerance;
                case ActionParameters.AmountToPrevActionRight: return a.AmountToPrevAction <= value + Tolerance;
                case ActionParameters.BetSizeToEffStackLeft: return a.AmountToEffectiveStack >= value - Tolerance;
                case ActionParameters.BetSizeToEffStackRight: return a.AmountToEffectiveStack <= value + Tolerance;
                case ActionParameters.PotBeforeActionLeft: return a.PotBeforeAction / hand.BBAmount >= value - Tolerance;
                case ActionParameters.PotBeforeActionRight: return a.PotBeforeAction / hand.BBAmount <= value + Tolerance;
                case ActionParameters.StacksizeToInitPotLeft: return a.StacksizeToInitialPot >= value - Tolerance;
                case ActionParameters.StacksizeToInitPotRight: return a.StacksizeToInitialPot <= value + Tolerance;
                case ActionParameters.StacksizeInBBLeft: return a.StacksizeInBB >= value - Tolerance;
                case ActionParameters.StacksizeInBBRight: return a.StacksizeInBB <= value + Tolerance;
                case ActionParameters.StacksizeInMLeft: return a.StacksizeInM >= value - Tolerance;
                case ActionParameters.StacksizeInMRight: return a.StacksizeInM <= value + Tolerance;
                case ActionParameters.EffStacksizeInBBLeft: return a.EffStacksizeInBB >= value - Tolerance;
                case ActionParameters.EffStacksizeInBBRight: return a.EffStacksizeInBB <= value + Tolerance;
                case ActionParameters.EffStacksizeInMLeft: return a.EffStacksizeInM >= value - Tolerance;
                case ActionParameters.EffStacksizeInMRight: return a.EffStacksizeInM <= value + Tolerance;
                case ActionParameters.EffStacksizeToInitPotLeft: return a.EffStacksizeToInitPot >= value - Tolerance;
                case ActionParameters.EffStacksizeToInitPotRight: return a.EffStacksizeToInitPot <= value + Tolerance;
                case ActionParameters.EffStacksizeToPrevActionLeft: return a.EffStacksizeToPrevAction >= value - Tolerance;
                case ActionParameters.EffStacksizeToPrevActionRight: return a.EffStacksizeToPrevAction <= value + Tolerance;
                case ActionParameters.EffStacksizeToPotLeft: return a.EffStacksizeToPot >= value - Tolerance;
                case ActionParameters.EffStacksizeToPotRight: return a.EffStacksizeToPot <= value + Tolerance;
                case ActionParameters.EffStacksizeAmongVpipedInBBLeft: return a.EffStacksizeAmongVpipedInBB >= value - Tolerance;
                case ActionParameters.EffStacksizeAmongVpipedInBBRight: return a.EffStacksizeAmongVpipedInBB <= value + Tolerance;
                case ActionParameters.EffStacksizeAmongVpipedInMLeft: return a.EffStacksizeAmongVpipedInM >= value - Tolerance;
                case ActionParameters.EffStacksizeAmongVpipedInMRight: return a.EffStacksizeAmongVpipedInM <= value + Tolerance;

                // With a null actor the comparison is false, so the bound fails.
                case ActionParameters.EffStackOnFirstAction: return actor?.EffStackOnFirstAction >= value - Tolerance;
                case ActionParameters.EffStackOnFirstActionRight: return actor?.EffStackOnFirstAction <= value + Tolerance;
                case ActionParameters.EffStackBbOnFirstAction: return actor?.EffStackOnFirstAction / hand.BBAmount >= value - Tolerance;
                case ActionParameters.EffStackBbOnFirstActionRight: return actor?.EffStackOnFirstAction / hand.BBAmount <= value + Tolerance;
                case ActionParameters.EffStackOnFirstActionAmongVpiped: return actor?.EffStackAmongVpipedOnFirstAction >= value - Tolerance;
                case ActionParameters.EffStackOnFirstActionAmongVpipedRight: return actor?.EffStackAmongVpipedOnFirstAction <= value + Tolerance;
                case ActionParameters.EffStackBbOnFirstActionAmongVpiped: return actor?.EffStackAmongVpipedOnFirstAction / hand.BBAmount >= value - Tolerance;
                case ActionParameters.EffStackBbOnFirstActionAmongVpipedRight: return actor?.EffStackAmongVpipedOnFirstAction / hand.BBAmount <= value + Tolerance;
            }

            // Parameters not handled above are treated as possible-amount bounds.
            return HitsPossibleAmount(parameter, value, a, hand);
        }

        /// <summary>
        /// Bounds on what the player could put in: the call is one amount, the raise a range that
        /// must reach into the bounds, the bet a range that must hold the value.
        /// </summary>
        private static bool HitsPossibleAmount(ActionParameters parameter, double value, ActionInHand a, Hand hand)
        {
            // The parameter's name picks the divisor. A name with no known unit sets no condition.
            string name = parameter.ToString();
            double divisor;
            if (name.Contains("InBB"))
                divisor = hand.BBAmount;
            else if (name.Contains("InM"))
                divisor = hand.M;
            else if (name.Contains("ToInitialPot"))
                divisor = a.InitialPotOnStreet;
            else if (name.Contains("ToPot"))
                divisor = a.PotBeforeAction;
            else if (name.Contains("ToPrevAction"))
                divisor = a.PreviousNonFoldAction?.Amount ?? 0;
            else
                return true;

            // Without a positive divisor the bound fails. Example: with no previous non-fold
            // action, ToPrevAction gets 0.
            if (divisor <= 0)
                return false;

            // A name ending in Left is a lower bound; any other name is an upper bound.
            bool isLeft = name.EndsWith("Left");
            if (name.StartsWith("PossibleCallRange"))
                return isLeft ? a.AmountToCall / divisor >= value - Tolerance : a.AmountToCall / divisor <= value + Tolerance;
            if (name.StartsWith("PossibleRaiseRange"))
            {
                // The raise range is taken as a clone and divided by the divisor. A lower bound
                // needs the largest possible raise to reach it, and an upper bound needs the
                // smallest. Example: 4 to 20 chips with BB 2 gives 2 to 10 BB, which fails a lower
                // bound of 12.
                Range raise = a.PossibleRaiseAmountRange.Clone().Divide(divisor);
                return isLeft ? raise.Right >= value - Tolerance : raise.Left <= value + Tolerance;
            }
            if (name.StartsWith("PossibleBetAmount"))
                return a.PossibleBetAmountRange.Clone().Divide(divisor).Contains(value, Tolerance);
            // Names with a unit but no known kind set no condition.
            return true;
        }

        #endregion
    }
}
