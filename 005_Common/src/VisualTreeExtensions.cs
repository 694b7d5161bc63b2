using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest visual parent of the given type, or null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject el) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(el);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return (T)parent;
        }

        /// <summary>
        /// Whether a visual parent of the element, below the given ancestor, passes the check.
        /// </summary>
        public static bool ContainsParentUntil(this UIElement el, UIElement until, Func<DependencyObject, bool> check)
        {
            return ContainsParentUntil(el, until, check, VisualTreeHelper.GetParent);
        }

        /// <summary>
        /// Whether a logical parent of the element, below the given ancestor, passes the check.
        /// </summary>
        public static bool ContainsLogicalParentUntil(this UIElement el, UIElement until, Func<DependencyObject, bool> check)
        {
            return ContainsParentUntil(el, until, check, LogicalTreeHelper.GetParent);
        }

        /// <summary>
        /// The window that holds the element, or null when it is not in a window (a HUD drawn on
        /// a table, an element not shown yet). Visual parents are followed, and logical parents
        /// where there is no visual one (text elements, popups).
        /// </summary>
        public static Window FindParentWindow(this DependencyObject el)
        {
            for (var parent = el; parent != null; parent = GetParentObject(parent))
            {
                if (parent is Window window)
                    return window;
            }
            return null;
        }

        /// <summary>
        /// The element's visual ancestors whose DataContext is a T, nearest first. Inherited data
        /// contexts count, so several ancestors may share one.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindParentsWithDataContext<T>(this DependencyObject el)
        {
            for (var parent = GetParentObject(el); parent != null; parent = GetParentObject(parent))
            {
                if (parent is FrameworkElement element && element.DataContext is T)
                    yield return element;
            }
        }

        private static DependencyObject GetParentObject(DependencyObject el)
        {
            DependencyObject parent = el is Visual || el is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(el)
                : null;
            return parent ?? LogicalTreeHelper.GetParent(el);
        }

        private static bool ContainsParentUntil(DependencyObject el, DependencyObject until, Func<DependencyObject, bool> check,
            Func<DependencyObject, DependencyObject> getParent)
        {
            for (var parent = getParent(el); parent != null && parent != until; parent = getParent(parent))
            {
                if (check(parent))
                    return true;
            }
            return false;
        }
    }
}
