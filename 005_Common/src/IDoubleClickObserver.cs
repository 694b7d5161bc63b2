/*
 * Callback contract for an object told of a double click.
 */
namespace Common
{
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }
}
