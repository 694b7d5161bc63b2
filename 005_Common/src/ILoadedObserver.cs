/*
 * Callback contract for an object told when loading has finished.
 */
namespace Common
{
    public interface ILoadedObserver
    {
        void OnLoaded();
    }
}
