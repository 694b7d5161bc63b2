using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Told of the start's progress, and of the connection to the server lost and regained while
    /// loading.
    /// </summary>
    public interface ILoadStatusObserver : IConnectionObserver
    {
        void OnStatusChanged(string status);
    }
}
