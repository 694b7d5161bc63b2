/*
 * Renders a postflop filter's diagram as a one-row Grid whose star-sized columns are proportional
 * to each group's count of hit hands. The diagram data come from the player's stat data, narrowed
 * by the bet sizing and board group ids when they are nonzero. Groups without hits are dropped.
 * Each part gets a tooltip with its count and share and a hover popup listing only its own hands.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A bar of a postflop filter's hand groups: the strong groups from the left in green, the
    /// weak ones after them in red, each as wide as its share of the hands (only the hands of a
    /// bet sizing or board group when one is given). Hovering a part lists its hands.
    /// </summary>
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Colours cycle by index within each kind, so a fifth strong group reuses the first strong
        /// colour.
        /// </summary>
        private static readonly string[] StrongBrushes = { "#FF2E7D32", "#FF43A047", "#FF66BB6A", "#FF81C784" };
        private static readonly string[] WeakBrushes = { "#FFC62828", "#FFE53935", "#FFEF5350", "#FFE57373" };

        private readonly PostflopDiagramCellContent content;
        private readonly StatisticsViewData data;
        private readonly StatisticsViewContext context;
        private readonly bool showValueText;
        private readonly int betSizingId;
        private readonly int boardGroupId;

        public PostflopDiagramViewLogical(PostflopDiagramCellContent content, StatisticsViewData data, StatisticsViewContext context, bool showValueText)
            : this(content, data, context, showValueText, 0, 0)
        {
        }

        public PostflopDiagramViewLogical(PostflopDiagramCellContent content, StatisticsViewData data, StatisticsViewContext context, bool showValueText,
            int betSizingId, int boardGroupId)
        {
            this.content = content;
            this.data = data;
            this.context = context;
            this.showValueText = showValueText;
            this.betSizingId = betSizingId;
            this.boardGroupId = boardGroupId;
        }

        public override FrameworkElement GetRootView()
        {
            var grid = new Grid();
            Filter filter = content.FilterId.GetFilter();
            // A bet sizing or board group id of 0 turns off narrowing on it; the last argument is
            // false only in range research reports.
            PostflopDiagramDataProxy proxy = filter == null ? null : data.StatData?.GetPostlopDiagramDataProxy(filter,
                x => (betSizingId == 0 || x.BetSizingId == betSizingId) && (boardGroupId == 0 || x.BoardGroupId == boardGroupId),
                !context.IsRangeResearchReport);
            // An unknown filter, missing stat data or no proxy gives an empty grid.
            if (proxy == null)
                return SetProperties(grid);

            // OrderBy is stable, so strong groups (IsWeak false) come first and each kind keeps
            // the filter's group order.
            List<FilterGroup> groups = filter.GetPostflopGroupsIds().Select(x => x.GetEntity<FilterGroup>())
                .Where(x => x != null && proxy.GetCellDataProxy(x.Id)?.ListHitedHandsIds.Count > 0)
                .OrderBy(x => x.IsWeak)
                .ToList();
            // The sum covers only the kept groups, each with at least one hand, so it is never 0
            // inside the loop. For example, counts 30 and 10 give columns 3:1 and tooltips 75% and
            // 25%.
            int total = groups.Sum(x => proxy.GetCellDataProxy(x.Id).ListHitedHandsIds.Count);
            int strong = 0, weak = 0;
            foreach (FilterGroup group in groups)
            {
                PostflopCellDataProxy cell = proxy.GetCellDataProxy(group.Id);
                int count = cell.ListHitedHandsIds.Count;
                string brush = group.IsWeak ? WeakBrushes[weak++ % WeakBrushes.Length] : StrongBrushes[strong++ % StrongBrushes.Length];
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(count, GridUnitType.Star) });

                var part = new Border
                {
                    Background = brush.ToBrush(),
                    ToolTip = $"{group.Abbreviation}: {count} ({100.0 * count / total:0}%)",
                    Child = showValueText
                        ? new TextBlock
                        {
                            Text = group.Abbreviation,
                            FontSize = 10,
                            Foreground = brush.ToContrastBrush(),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        }
                        : null
                };
                // A proxy holding only this group's cell, so hovering the part lists only its
                // hands, at most 100, titled with the group's abbreviation.
                var groupProxy = new PostflopDiagramDataProxy { StatData = proxy.StatData };
                groupProxy.Cells.Add(group.Id, cell);
                part.WithPostflopDigramOnHover(groupProxy, context, data.Nickname, context.NoteGroups, 100, group.Abbreviation);
                grid.AddChild(part, grid.ColumnDefinitions.Count - 1, 0);
            }

            return SetProperties(grid);
        }

        public override string ToString()
        {
            // An unknown filter gives an empty name inside the brackets.
            return $"[PD: {content.FilterId.GetFilter()?.Name}]";
        }
    }
}
