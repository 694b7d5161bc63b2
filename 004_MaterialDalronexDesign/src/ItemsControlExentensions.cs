using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MaterialDalronexDesign
{
    public static class ItemsControlExentensions
    {
        /// <summary>
        /// True while MoveItem takes an item out and puts it back, so the control can tell a
        /// reorder from a new item.
        /// </summary>
        public static readonly DependencyProperty IsMovingItemProperty = DependencyProperty.RegisterAttached("IsMovingItem",
            typeof(bool), typeof(ItemsControlExentensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingItemProperty);
        }

        public static void SetIsMovingItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMovingItemProperty, value);
        }

        /// <summary>
        /// Moves an item of the control's source (or of its own items) to another index, keeping the
        /// selection on the item that was selected.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            if (fromIndex == toIndex)
                return;

            IList items = itemsControl.ItemsSource as IList ?? itemsControl.Items;
            var selector = itemsControl as Selector;
            var selectedItem = selector?.SelectedItem;
            var item = items[fromIndex];

            SetIsMovingItem(itemsControl, true);
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, item);
            if (selector != null)
                selector.SelectedItem = selectedItem;
            SetIsMovingItem(itemsControl, false);
        }
    }
}
