/*
 * Gives clickable elements a per-group "focused" flag that is separate from keyboard focus. A
 * static dictionary keyed by focus-group name records the element last marked focused in each
 * group. Enabling an element hooks its PreviewMouseDown; a click there unmarks the group's
 * recorded element and marks the clicked one. Setting IsFocused directly, such as from a binding,
 * goes through the same FocusElement/UnfocusElement pair, so the dictionary stays in step either
 * way.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class Focusable
    {
        /// <summary>
        /// Static and shared by every element in the process, keyed by group name; it holds strong
        /// references to the recorded elements.
        /// </summary>
        private static Dictionary<string, FrameworkElement> freshElements =
            new Dictionary<string, FrameworkElement>();

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool),
                typeof(Focusable), new PropertyMetadata(false, OnChanged));

        /// <summary>
        /// The empty-string default means every element without an explicit group falls into one
        /// shared group.
        /// </summary>
        public static readonly DependencyProperty FocusGroupProperty =
            DependencyProperty.RegisterAttached("FocusGroup", typeof(string),
                typeof(Focusable), new PropertyMetadata(string.Empty));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static string GetFocusGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(FocusGroupProperty);
        }

        public static void SetFocusGroup(DependencyObject obj, string value)
        {
            obj.SetValue(FocusGroupProperty, value);
        }

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool),
                typeof(Focusable), new PropertyMetadata(false, OnIsFocusedChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// Only the switch to true subscribes the mouse handler; nothing is done when the value
        /// turns false.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)d;

            if ((bool)e.NewValue)
            {
                element.PreviewMouseDown += OnPreviewMouseDown;
            }
        }

        /// <summary>
        /// FocusElement and UnfocusElement set this same property again. The inner set writes an
        /// unchanged value, so the callback does not fire a second time and there is no loop.
        /// </summary>
        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement b = d as FrameworkElement;

            if ((bool)e.NewValue)
                FocusElement(b);
            else
                UnfocusElement(b);
        }

        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var freshElement = sender as FrameworkElement;

            string focusGroup = GetFocusGroup(freshElement);
            // Finds the element currently recorded for the clicked element's group, or null if the
            // group has none yet.
            FrameworkElement previouslyFocusedElement =
                freshElements.GetValue(focusGroup);

            // Clicking the element that is already focused keeps it focused; it does not toggle
            // off.
            if (Equals(previouslyFocusedElement, freshElement)) return;

            // The old element is unfocused before the new one is focused because UnfocusElement
            // drops the group's entry. In the reverse order, the new entry would be removed and
            // the group would end up with nothing recorded.
            if (!Equals(previouslyFocusedElement, freshElement)
                && previouslyFocusedElement != null)
                UnfocusElement(previouslyFocusedElement);

            FocusElement(freshElement);
        }

        /// <summary>
        /// Marks the element and records it as its group's current element. Via OnIsFocusedChanged
        /// this runs twice per first focus, and both runs write the same entry.
        /// </summary>
        private static void FocusElement(FrameworkElement element)
        {
            string focusGroup = GetFocusGroup(element);

            // Focuses an element
            SetIsFocused(element, true);

            // Add an element to a list.
            if (freshElements.ContainsKey(focusGroup))
                freshElements[focusGroup] = element;
            else
                freshElements.Add(focusGroup, element);
        }

        /// <summary>
        /// Clears the element's flag and the entry for its group. As in FocusElement, the property
        /// callback makes this run twice.
        /// </summary>
        private static void UnfocusElement(FrameworkElement element)
        {
            string focusGroup = GetFocusGroup(element);

            // Unfocus an element
            SetIsFocused(element, false);

            // Remove an element from a list
            freshElements.RemoveIfExists(focusGroup);
        }
    }
}
