using System;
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
