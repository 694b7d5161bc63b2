/*
 * Builds the popup windows opened from stat table cells and wires a cell's click to open one.
 * GetFilterStatPopupWindow shows a preflop or postflop stat view for the cell's filter.
 * GetAssignedPopupWindow resolves an id to a popup layout and hosts it in a window.
 * AssignPopupOnClick opens that assigned window on left click. Each window's behaviour is set by a
 * chain of extension calls, and every builder returns null when it cannot resolve its data.
 */
using System.Linq;
using System.Windows;
using ZenreVex.Model;
using Common;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud;

namespace ZenreVex.Hud
{
    public static class StatsTableCellPopupHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            // The context is cloned so that setting IsStatsPopup does not change the caller's
            // context.
            context = context.Clone();
            context.IsStatsPopup = true;
            if (data.StatData == null) return null;
            Filter filter = statCellContent.EntityId.GetFilter();
            if (filter == null) return null;

            // The inner margin of 8 is cancelled by the outer margin of -8, so the content keeps
            // padding inside the scroll viewer without growing the outer size.
            var view = filter.IsPreflopFilter()
                ? (FrameworkElement)new PreflopStatPopupView(statCellContent.EntityId, data, context).WithMargin(8).PackedIntoDarkScrollViewer().WithMargin(-8)
                : new PostflopStatPopupView(statCellContent.EntityId, data, context).WithMargin(8).PackedIntoDarkScrollViewer().WithMargin(-8);
            // The window is sized to fit the working area, can be dragged, and gets pinned once
            // moved or right-clicked. A click without movement opens the main popup for the
            // player, and a left click closes it.
            return new PopupWithDescriptionWindow(view, filter?.GetDescriptionView())
                .ReduceHeightToFitWorkingArea()
                .ToMoveWindowByLeftMouse()
                .ToPinOnMoved()
                .ToPinOnRightClick()
                .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                .ToCloseOnLeftClick()
                ;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data, StatisticsViewContext context)
        {
            PopupViewLogical popupViewLogical;
            // The id is first treated as a PopupProfile id, and that profile's popup is used when
            // present.
            var popupOnHover = popupOnHoverId.GetEntity<PopupProfile>();
            if (popupOnHover?.Popup != null) popupViewLogical = new PopupViewLogical(popupOnHover.Popup, data, context);
            else {
                // Otherwise the id is searched among the stat pages of every profile's popup.
                // Profiles without a popup add nothing, and the first matching page is wrapped in
                // a new Popup.
                var predefinedPopup = Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()).FirstOrDefault(x => x.Id == popupOnHoverId);
                if (predefinedPopup == null) return null;
                popupViewLogical = new PopupViewLogical(new Popup(predefinedPopup), data, context);
            }

            if (popupViewLogical == null) return null;
            var window = new PopupWindow().ToMoveWindowByLeftMouse().ToPinOnMouseClick();
            // The border's root view and logical view are linked both ways before InitializePopup
            // runs on them.
            var border = new BorderLogical(popupViewLogical);
            FrameworkElement rootView = border.GetRootView();
            rootView.SetLogicalView(border);
            border.RootView = rootView;
            window.Content = rootView;
            rootView.InitializePopup(border, popupViewLogical);

            window.SetEnabled(true);
            SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
            window.SetPlayer(data.Player);
            return window
                .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                .ToCloseOnRightClick()
                .ToCloseOnLeftClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignPopupOnClick(
            FrameworkElement el, int assignedPopupId, StatisticsViewData data, StatisticsViewContext context
        ) {
            el.MouseLeftButtonDown += (_s, e) => {
                // Clicks are ignored only for HUD contexts while popups are globally disabled.
                if (context.IsHud && HudManager.IsPopupsDisabled) return;
                var window = GetAssignedPopupWindow(assignedPopupId, data, context);
                if (window == null) return;
                // Pinning on click or move is switched off for this window, and it can be moved
                // with either mouse button.
                window.ToPinOnMouseClick(false)
                    .ToPinOnMoved(false)
                    .ToMoveByRightMouse()
                    .ToMoveWindowByLeftMouse()
                    .ToCloseOnRightClick()
                    .ToCloseOnLeftClick();
                window.Show();
                // Marking the event handled stops the click from reaching other handlers.
                e.Handled = true;
            };
        }
    }
}
