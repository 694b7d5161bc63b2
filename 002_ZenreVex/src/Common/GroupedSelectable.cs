/*
 * Declares one attached boolean, IsAllItemsInGroupSelected, with the standard accessors and no
 * change callback, so it just stores a value for bindings, styles or triggers to read.
 */
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// In order to easily make dynamic borders for grouped items
    /// </summary>
    public class GroupedSelectable
    {
        /// <summary>
        /// Defaults to false, and nothing in this class sets it.
        /// </summary>
        public static readonly DependencyProperty IsAllItemsInGroupSelectedProperty =
            DependencyProperty.RegisterAttached("IsAllItemsInGroupSelected", typeof(bool),
                typeof(GroupedSelectable), new PropertyMetadata(false));

        public static bool GetIsAllItemsInGroupSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAllItemsInGroupSelectedProperty);
        }

        public static void SetIsAllItemsInGroupSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAllItemsInGroupSelectedProperty, value);
        }
    }
}
