/*
 * Defines attached properties that mark a window as a main popup and record the player it shows,
 * with get and set accessors. It also provides an extension that turns a plain click on a window
 * into opening that player's main popup. The button-down handler stores the screen point in a
 * private attached property, and the button-up handler compares against it, so a drag does not
 * count as a click.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Marks of popup windows: whether a window is a main statistics popup and whose statistics a
    /// popup shows; opening the main popup of a popup's player by clicking it.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached("IsMainPopup",
            typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached("Player",
            typeof(NicknameRoom), typeof(PopupHelper), new PropertyMetadata(default(NicknameRoom)));

        /// <summary>
        /// Private. It holds the press point of one window between its down and up handlers; null
        /// means no press is pending.
        /// </summary>
        private static readonly DependencyProperty ClickStartProperty = DependencyProperty.RegisterAttached("ClickStart",
            typeof(Point?), typeof(PopupHelper), new PropertyMetadata(null));

        public static bool GetIsMainPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMainPopupProperty);
        }

        public static void SetIsMainPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMainPopupProperty, value);
        }

        public static NicknameRoom GetPlayer(DependencyObject obj)
        {
            return (NicknameRoom)obj.GetValue(PlayerProperty);
        }

        public static void SetPlayer(this DependencyObject obj, NicknameRoom value)
        {
            obj.SetValue(PlayerProperty, value);
        }

        /// <summary>
        /// A left click on the window that does not move it opens the player's main popup (in the
        /// popup's restriction mode).
        /// </summary>
        public static T ToOpenMainPopupOnClickWithoutMove<T>(this T window, NicknameRoom player, GameTypeOption gameType,
            StatisticsViewContext context, Hand currentHand) where T : Window
        {
            window.PreviewMouseLeftButtonDown += (s, e) =>
                window.SetValue(ClickStartProperty, window.PointToScreen(e.GetPosition(window)));
            window.PreviewMouseLeftButtonUp += (s, e) =>
            {
                var start = (Point?)window.GetValue(ClickStartProperty);
                // Cleared at once, so a later button up without a new press in this window is
                // ignored.
                window.ClearValue(ClickStartProperty);
                if (start == null)
                    return;

                // Both points are in screen coordinates, so dragging the window shows as distance
                // even though the mouse stays still relative to it.
                Point end = window.PointToScreen(e.GetPosition(window));
                if (Math.Abs(end.X - start.Value.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(end.Y - start.Value.Y) >= SystemParameters.MinimumVerticalDragDistance)
                    return;

                // The new context copies only the restriction flag from the popup's context.
                StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, gameType,
                    new StatisticsViewContext { IsRestrictionsApllied = context.IsRestrictionsApllied }, currentHand);
            };
            return window;
        }
    }
}
