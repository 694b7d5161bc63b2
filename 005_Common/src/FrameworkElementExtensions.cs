/*
 * Fluent helpers for laying out WPF elements in code. The generic setters change Margin,
 * alignment, MaxHeight or Padding and return the same element, typed as its own T, so calls can be
 * chained on a newly built control. The two FindChild overloads search the visual tree depth-first
 * below a DependencyObject, one by Name and one by type. They apply templates along the way so
 * that template-generated children can be found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Replaces the whole Margin, so any side not passed becomes 0 instead of keeping its old
        /// value; with no arguments the result is Thickness(6,0,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithMargin<T>(this T el, double left = 6, double top = 0, double right = 0, double bottom = 0) where T : FrameworkElement
        {
            el.Margin = new Thickness {Left = left, Top = top, Right = right, Bottom = bottom};
            return el;
        }

        /// <summary>
        /// Moves the element by adding dx to the left margin and dy to the top margin, keeping
        /// right and bottom; for example, margin (6,0,0,0) shifted by (4,-2) becomes (10,-2,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShiftMargin(this FrameworkElement el, double dx, double dy)
        {
            el.WithMargin(el.Margin.Left + dx, el.Margin.Top + dy, el.Margin.Right, el.Margin.Bottom);
        }

        /// <summary>
        /// Uses the point's X and Y as the horizontal and vertical offsets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShiftMargin(this FrameworkElement el, Point p)
        {
            el.ShiftMargin(p.X, p.Y);
        }

        /// <summary>
        /// left chooses Left over Right and top chooses Top over Bottom, so the result is always a
        /// corner, never Center or Stretch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Align<T>(this T el, bool left = true, bool top = true, bool right = false, bool bottom = false) where T : FrameworkElement
        {
            el.VerticalAlignment = top ? VerticalAlignment.Top : VerticalAlignment.Bottom;
            el.HorizontalAlignment = left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToLeft<T>(this T el) where T : FrameworkElement
        {
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        /// <summary>
        /// A null element returns null rather than throwing, so a chain that starts from a failed
        /// lookup passes the null on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftBottom<T>(this T el) where T : FrameworkElement
        {
            if (el == null)
            {
                return default(T);
            }
            el.VerticalAlignment = VerticalAlignment.Bottom;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        /// <summary>
        /// Like AlignLeftBottom, null input is returned as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftTop<T>(this T el) where T : FrameworkElement
        {
            if (el == null)
            {
                return default(T);
            }
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        /// <summary>
        /// Like AlignLeftBottom, null input is returned as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignRightCenter<T>(this T el) where T : FrameworkElement
        {
            if (el == null)
            {
                return default(T);
            }            
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignRightTop<T>(this T el) where T : FrameworkElement
        {
            if (el == null)
            {
                return default(T);
            }
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToCenter<T>(this T el) where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Center;
            return el;
        }

        /// <summary>
        /// Fills the available width while centering vertically.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToStretchCenter<T>(this T el) where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Stretch;
            return el;
        }

        /// <summary>
        /// Pre-order depth-first search by Name: the parent itself is tested before its children,
        /// and the first match in child order is returned; a null parent or an empty name gives
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindChild(this DependencyObject parent, string name)
        {
            if (parent == null || string.IsNullOrEmpty(name))
                return null;
            if (parent is FrameworkElement && ((parent as FrameworkElement).Name == name))
                return parent;
            DependencyObject resultEl = null;
            // Applying the template first builds template-generated children, so the visual tree
            // walk below can reach them.
            if (parent is FrameworkElement)
                (parent as FrameworkElement).ApplyTemplate();
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                // Recurses into each child in order; the loop stops at the first non-null result,
                // so later siblings are not searched.
                resultEl = VisualTreeHelper.GetChild(parent, i).FindChild(name);
                if (resultEl != null)
                    break;
            }
            return resultEl;
        }

        /// <summary>
        /// The same depth-first walk, matching by type; because the parent is tested first, a
        /// parent that is already a T is returned instead of any descendant.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            if (parent is T)
                return parent as T;

            DependencyObject resultEl = null;
            // If the argument is a framework element, we need to call its ApplyTemplate() method to ensure
            // that we can access its child elements in the code below.
            if (parent is FrameworkElement)
                (parent as FrameworkElement).ApplyTemplate();
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
            {
                resultEl = VisualTreeHelper.GetChild(parent, i).FindChild<T>();
                if (resultEl != null)
                    break;
            }
            // When resultEl is non-null it is already a T, so this cast only changes the static
            // type.
            return resultEl as T;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithMaxHeight<T>(this T el, double maxHeight) where T : FrameworkElement
        {
            el.MaxHeight = maxHeight;
            return el;
        }

        /// <summary>
        /// Constrained to Control because Padding is defined there; unlike WithMargin, the left
        /// value has no default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithPadding<T>(this T el, double left, double top = 0, double right = 0, double bottom = 0) where T : Control
        {
            el.Padding = new Thickness(left, top, right, bottom);
            return el;
        }
    }
}
