/*
 * Callback contract for an object told the mouse pointer left.
 */
namespace Common
{
    public interface IMouseLeaveObserver
    {
        void OnMouseLeave();
    }
}
