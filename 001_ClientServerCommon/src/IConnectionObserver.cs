namespace ClientServerCommon
{
    /// <summary>Told when the connection to the server is lost and when it is back.</summary>
    public interface IConnectionObserver
    {
        void OnConnectionLost();

        void OnReconnected();
    }
}
