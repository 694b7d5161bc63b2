using System.Windows;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// An items control whose panel can reorder its items by drag, moving the item to its new slot.
    /// </summary>
    public interface IMaterialItemsControl
    {
        void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds);
    }
}
