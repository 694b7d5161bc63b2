/*
 * Extension methods attach hover popups to an element through a PopupTreeController. Each gets a
 * window factory and a hover delay from ConfigStatsPopupGeneral that depends on whether the
 * context is a HUD. One popup lists the hands behind a postflop diagram, loaded from the database
 * and labelled with the group each hit; the other shows a preflop chart. Each factory returns null
 * when there is nothing to show or HUD popups are disabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public static class PopupOnHoverHelper
    {
        /// <summary>
        /// Hovering the element opens the hands of the postflop diagram, each with the group it
        /// hit, at most maxHandsCount of them; nothing opens without diagram data.
        /// </summary>
        public static T WithPostflopDigramOnHover<T>(this T el, PostflopDiagramDataProxy diagramDataProxy, StatisticsViewContext context,
            string nickname, List<NoteGroup> noteGroups, int maxHandsCount, string title = null) where T : FrameworkElement
        {
            // Without a proxy no controller is attached at all.
            if (diagramDataProxy == null)
                return el;

            new PopupTreeController(el, () =>
            {
                // Maps each hand id to the first group whose cell lists it, in the Cells
                // enumeration order; a hand in several cells keeps only that first group.
                var groupByHand = new Dictionary<int, int>();
                foreach (PostflopCellDataProxy cell in diagramDataProxy.Cells.Values)
                foreach (int handId in cell.ListHitedHandsIds)
                    if (!groupByHand.ContainsKey(handId))
                        groupByHand.Add(handId, cell.GroupId);

                if (groupByHand.Count == 0)
                    return null;

                // Only the first maxHandsCount ids are loaded, and each loaded hand is labelled by
                // looking its IdInDatabase up in groupByHand.
                IEnumerable<HandViewData> hands = groupByHand.Keys.Take(maxHandsCount).ToHandsFromDatabase(true, true)
                    .Select(hand => new HandViewData(hand, nickname, groupByHand[hand.IdInDatabase].GetEntity<FilterGroup>()));

                var content = new System.Windows.Controls.StackPanel();
                if (title != null)
                    content.Children.Add(new System.Windows.Controls.TextBlock { Text = title, Margin = new Thickness(4) });
                content.Children.Add(new HandListView(hands, noteGroups));

                // The list can be long, so it goes into a scroll viewer and the window height is
                // capped to the working area.
                return new PopupWindow(5, 5) { Content = content.PackedIntoDarkScrollViewer() }
                    .ReduceHeightToFitWorkingArea()
                    .ToMoveWindowByLeftMouse()
                    .ToPinOnRightClick()
                    .ToPinOnMoved()
                    .ToCloseOnLeftClick();
            }, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));

            return el;
        }

        /// <summary>
        /// Hovering the element opens the preflop chart of the options' filter.
        /// </summary>
        public static T WithPreflopDiagramOnHover<T>(this T el, PreflopDiagramOptions options, StatisticsViewData data, StatisticsViewContext context,
            bool isThreeBetOrMore = false, int limpCount = 0, bool[] actions = null, object title = null) where T : FrameworkElement
        {
            new PopupTreeController(el, () =>
            {
                // Checked each time the popup would open rather than when it is attached, so the
                // HUD setting applies to elements already set up.
                if (context.IsHud && Hud.HudManager.IsPopupsDisabled)
                    return null;

                // A size id that PreflopDiagramAllowedSizes does not know is replaced by the
                // largest allowed size, written back into the passed options object.
                if (PreflopDiagramAllowedSizes.GetPreflopDiagramSize(options.SizeId) == null)
                    options.SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id;

                var content = new System.Windows.Controls.StackPanel();
                if (title != null)
                    content.Children.Add(new System.Windows.Controls.TextBlock { Text = title.ToString(), Margin = new Thickness(4) });
                content.Children.Add(new PreflopDiagramViewLogical(options, data, context, isThreeBetOrMore, limpCount, actions).GetRootView());

                return new PopupWindow(5, 5) { Content = content }
                    .ToMoveWindowByLeftMouse()
                    .ToPinOnRightClick()
                    .ToPinOnMoved()
                    .ToCloseOnLeftClick();
            }, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));

            return el;
        }
    }
}
