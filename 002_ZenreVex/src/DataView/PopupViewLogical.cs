/*
 * Builds the logical tree of a popup from its stat pages: each page becomes a StatPageViewLogical
 * with one StatPageItemViewLogical per item. When the popup has more than one page, each page is
 * wrapped in a tab. The root view is then a TabControl, otherwise a Border. The add, remove and
 * list overrides route children into the TabControl's items and leave the Border case to the base
 * logic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A popup layout filled with a player's statistics: its one page, or a tab per page.
    /// </summary>
    public class PopupViewLogical : FrameworkElementLogical
    {
        protected readonly Popup Popup;
        protected readonly StatisticsViewData Data;
        protected readonly StatisticsViewContext Context;

        public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            Popup = popup;
            Data = data;
            Context = context;

            // A popup with no pages gives no logical children and a plain Border.
            List<StatPage> pages = popup.StatPages ?? new List<StatPage>();
            foreach (StatPage page in pages)
            {
                var pageLogical = new StatPageViewLogical { Header = page.Title };
                foreach (StatPageItem item in page.StatPageItems ?? new List<StatPageItem>())
                    pageLogical.AddLogicalChild(new StatPageItemViewLogical(item, data, context));

                if (IsTabbed)
                {
                    var tab = new TabItemLogical { Header = page.Title };
                    tab.AddLogicalChild(pageLogical);
                    AddLogicalChild(tab);
                }
                else
                {
                    AddLogicalChild(pageLogical);
                }
            }
        }

        /// <summary>
        /// Read from Popup each time; with exactly one page, the page logical is a direct child of
        /// the Border.
        /// </summary>
        private bool IsTabbed => Popup.StatPages != null && Popup.StatPages.Count > 1;

        public override FrameworkElement GetRootView()
        {
            if (!IsTabbed)
                return new Border { Background = Popup.Background?.ToBrush() };

            // LeftTop docks the tabs left, BottomLeft at the bottom, and any other placement at
            // the top; smaller tabs use font size 10 instead of 12.
            return new TabControl
            {
                Background = Popup.Background?.ToBrush(),
                TabStripPlacement = Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left
                    : Popup.TabsPlacement == PopupTabsPlacement.BottomLeft ? Dock.Bottom
                    : Dock.Top,
                FontSize = Popup.IsSmallerTabsSize ? 10 : 12
            };
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (rootView is TabControl tabControl)
                tabControl.Items.Add(child);
            else
                base.AddChild(rootView, child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (rootView is TabControl tabControl)
                tabControl.Items.Remove(child);
            else
                base.RemoveChild(rootView, child);
        }

        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            // Items are read back through OfType, so any item that is not a FrameworkElement is
            // skipped.
            return rootView is TabControl tabControl ? tabControl.Items.OfType<FrameworkElement>() : base.GetChildrenViews(rootView);
        }
    }
}
