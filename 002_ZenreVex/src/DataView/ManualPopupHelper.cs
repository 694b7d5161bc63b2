using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Builds popup windows from logicals and keeps them up to date.
    /// </summary>
    public static class ManualPopupHelper
    {
        /// <summary>
        /// How often an open popup applies the changes of its logicals.
        /// </summary>
        public const int UpdateIntervalMs = 300;

        /// <summary>
        /// Opens the main statistics popup of the player next to the mouse.
        /// </summary>
        public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
        {
            var mainView = new MainPopupLogical(data, context, popupProfile);
            var popupView = new PopupWindowLogical(mainView);
            var window = (Window)popupView.GetRootView();
            popupView.RootView = window;
            window.SetLogicalView(popupView);
            PopupHelper.SetIsMainPopup(window, true);
            window.SetPlayer(data.Player);
            SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
            window.InitializePopup(popupView, mainView);
            window.Show();
            return window;
        }

        /// <summary>
        /// Builds the views of rootLogical's children into rootView (already made from it),
        /// selects the page of the popup logical, and applies the logicals' changes while the view
        /// is shown.
        /// </summary>
        public static void InitializePopup(this FrameworkElement rootView, FrameworkElementLogical rootLogical, FrameworkElementLogical popupLogical, int selectedPageIndex = 0)
        {
            ManualTreeHelper.BuildChildren(rootView, rootLogical);

            if (popupLogical.RootView is TabControl tabControl && selectedPageIndex >= 0 && selectedPageIndex < tabControl.Items.Count)
                tabControl.SelectedIndex = selectedPageIndex;

            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(UpdateIntervalMs) };
            timer.Tick += (s, e) => ManualTreeHelper.UpdateVisualTree(rootLogical);
            timer.Start();

            if (rootView is Window window)
                window.Closed += (s, e) => timer.Stop();
            else
                rootView.Unloaded += (s, e) => timer.Stop();
        }
    }
}
