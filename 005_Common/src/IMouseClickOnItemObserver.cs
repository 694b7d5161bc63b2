/*
 * Callback contract receiving the item a mouse click landed on.
 */
namespace Common
{
    public interface IMouseClickOnItemObserver
    {
        void OnMouseClickOnItem(object item);
    }
}
