using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// Fluent helpers for filling panels in code.
    /// </summary>
    public static class PanelExtensions
    {
        /// <summary>
        /// Appends the child and returns it, so it can be configured in the same expression.
        /// </summary>
        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Appends the children in order and returns the panel; null entries (optional parts left
        /// out) are skipped.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (UIElement child in children)
            {
                if (child != null)
                    panel.Children.Add(child);
            }
            return panel;
        }
    }
}
