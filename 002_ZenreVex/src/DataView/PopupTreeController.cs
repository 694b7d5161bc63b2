/*
 * Attaches a hover-driven popup to a WPF element. Each constructor stores the window factory on
 * the element, enables hover tracking with an optional delay, and sends hover and mouse-leave
 * events to PopupTreeHelper. The two overloads do the same work for UIElement and for
 * FrameworkContentElement, which declare MouseLeave separately.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class PopupTreeController
    {
        private readonly Func<Window> getPopupWindowFunc;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            // A delay of 0 leaves the element's hover delay setting untouched.
            if (mouseHoverDelayMs != 0)
            {
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            }

            // Lets the helper react when the pointer leaves the element the popup was attached to.
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            if (mouseHoverDelayMs != 0)
            {
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            }

            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }
    }
}
