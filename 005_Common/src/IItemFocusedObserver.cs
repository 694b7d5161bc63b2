/*
 * Callback contract receiving the item that gained focus, typed as object.
 */
namespace Common
{
    public interface IItemFocusedObserver
    {
        void OnItemFocused(object item);
    }
}
