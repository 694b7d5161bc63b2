namespace ZenreVex
{
    /// <summary>
    /// Follows start-up: the status line to show, and whether a server is out of reach while the
    /// loader waits for it.
    /// </summary>
    // ClientServerCommon.IConnectionObserver declares the two connection methods as well; once it
    // is written this interface extends it, so the observer can be handed to the message sender.
    public interface ILoadStatusObserver
    {
        void OnStatusChanged(string status);

        void OnConnectionLost();

        void OnReconnected();
    }
}
