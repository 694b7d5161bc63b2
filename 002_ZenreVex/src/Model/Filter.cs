using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The conditions a player's spot in a hand must meet to count for a statistic: the actions on
    /// each street, the hand strength, the hand options, and the bet sizings and groups the
    /// statistic is broken down by. Member numbers are the stored format.
    /// </summary>
    [ProtoContract]
    public class Filter : MultiEntity
    {
        /// <summary>
        /// Only streets that set a condition are kept, in street order.
        /// </summary>
        [ProtoMember(1)]
        public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();

        /// <summary>
        /// True when one street's conditions are enough; false when every street must hit.
        /// </summary>
        [ProtoMember(2)]
        public bool IsStreetsOR;

        /// <summary>
        /// Conditions on the hand as a whole (big blind, players in hand, positions ...); a missing
        /// key sets no condition.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();

        [ProtoMember(4)]
        public HandStrength HandStregth = new HandStrength();

        /// <summary>
        /// Also collects the preflop diagram for hands where the player's last action in the filter
        /// differs from the action that hit.
        /// </summary>
        [ProtoMember(5)]
        public bool BuildSecondDiagram;

        /// <summary>
        /// Leaves the description built from the conditions out of the filter's description view,
        /// so only the author's own text is shown.
        /// </summary>
        [ProtoMember(6)]
        public bool IsAutoDescriptionHidden;

        [ProtoMember(7)]
        public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

        /// <summary>
        /// Ids of the FilterGroups the statistic is broken down by board.
        /// </summary>
        [ProtoMember(8)]
        public List<int> BoardGroupIds = new List<int>();

        /// <summary>
        /// Ids of the FilterGroups (hand strength groups) of the postflop diagram.
        /// </summary>
        [ProtoMember(9)]
        public List<int> PostflopGroupsIds = new List<int>();

        public StreetFilterOptions GetStreetOptions(Streets street)
        {
            return Streets.FirstOrDefault(x => x.Street == street);
        }

        /// <summary>
        /// The street's options, added in street order when the filter has none yet.
        /// </summary>
        public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
        {
            var options = GetStreetOptions(street);
            if (options != null)
                return options;

            options = new StreetFilterOptions { Street = street };
            var index = Streets.FindIndex(x => x.Street > street);
            if (index < 0)
                Streets.Add(options);
            else
                Streets.Insert(index, options);
            return options;
        }

        /// <summary>
        /// Every action of the street, row by row.
        /// </summary>
        public IEnumerable<ActionInFilter> GetAllActions(Streets street)
        {
            return GetStreetOptions(street)?.ActionRows.SelectMany(x => x.Actions) ?? Enumerable.Empty<ActionInFilter>();
        }

        /// <summary>
        /// For each action row of every street, the first action that matches, or null when none
        /// does.
        /// </summary>
        public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> predicate)
        {
            return Streets.SelectMany(x => x.ActionRows).Select(x => x.Actions.FirstOrDefault(predicate));
        }

        public bool IsHandOptionsDefault()
        {
            return HandOptions == null || HandOptions.Count == 0;
        }

        /// <summary>
        /// A filter is a preflop filter when no street after preflop and no postflop hand strength
        /// sets a condition.
        /// </summary>
        public bool IsPreflopFilter()
        {
            return Streets.All(x => x.Street == Poker.Streets.Preflop || x.IsDefault())
                   && (HandStregth?.Card == null || HandStregth.Card.IsEmpty);
        }

        /// <summary>
        /// Whether the player's last action in the filter, on the latest street that has one, is a
        /// raise.
        /// </summary>
        public bool IsLastPlayersActionRaise()
        {
            var last = Streets.OrderBy(x => x.Street)
                              .SelectMany(x => x.ActionRows.SelectMany(r => r.Actions))
                              .LastOrDefault(x => x.IsPlayersAction);
            return last != null && last.Type == ActionTypes.Raise;
        }

        /// <summary>
        /// Whether the filter needs the board to decide: board masks in the hand strength or a
        /// break-down by board groups.
        /// </summary>
        public bool DependsOnBoard()
        {
            return (HandStregth?.Card != null && HandStregth.Card.Cells.Any(x => x.HasBoardCondition))
                   || GetBoardGroupIds().Count > 0;
        }

        /// <summary>
        /// Whether the filter needs the player's hole cards to decide: a preflop range that is not
        /// full, hand values in the hand strength, or hand strength groups.
        /// </summary>
        public bool DependsOnHoleCardsPs()
        {
            return (HandStregth != null && !HandStregth.IsFullPreflopRange)
                   || (HandStregth?.Card != null && HandStregth.Card.Cells.Any(x => x.HasHandValueCondition))
                   || GetPostflopGroupsIds().Count > 0;
        }

        public List<BetSizingOption> GetBetSizingOptions()
        {
            return BetSizingOptions ?? (BetSizingOptions = new List<BetSizingOption>());
        }

        public List<int> GetBoardGroupIds()
        {
            return BoardGroupIds ?? (BoardGroupIds = new List<int>());
        }

        public List<int> GetPostflopGroupsIds()
        {
            return PostflopGroupsIds ?? (PostflopGroupsIds = new List<int>());
        }

        /// <summary>
        /// The text shown under a statistic's popup: the name, the author's description and, unless
        /// hidden, the conditions of the filter.
        /// </summary>
        public string GetDescriptionText()
        {
            var lines = new List<string> { Name };
            if (!string.IsNullOrWhiteSpace(Description))
                lines.Add(Description);
            if (!IsAutoDescriptionHidden)
                lines.AddRange(GetAutoDescription());
            return string.Join(Environment.NewLine, lines.Where(x => !string.IsNullOrEmpty(x)));
        }

        public FrameworkElement GetDescriptionView()
        {
            return new TextBlock { Text = GetDescriptionText(), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };
        }

        private IEnumerable<string> GetAutoDescription()
        {
            foreach (var street in Streets.Where(x => !x.IsDefault()))
            {
                foreach (var row in street.ActionRows.Where(x => !x.IsDefault()))
                    yield return $"{street.Street}: {string.Join(", ", row.Actions)}";
            }

            foreach (var option in HandOptions ?? new Dictionary<HandOptionParameters, double>())
                yield return $"{option.Key} = {option.Value}";

            if (HandStregth != null && !HandStregth.IsFullPreflopRange)
                yield return $"Preflop range: {HandStregth.PreflopRange.Count(x => x)} of {HandStrength.PreflopRangeSize} hands";
        }
    }
}
