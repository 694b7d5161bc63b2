namespace ZenreVex.Common
{
    /// <summary>
    /// Told how a download goes: it starts, its size becomes known, each chunk arrives (the count
    /// of that chunk, not a running total), and it ends.
    /// </summary>
    public interface IDownloadProgressObserver
    {
        void OnDownloadStarted();

        void OnDownloadSizeKnown(int bytesToDownloadCount);

        void OnBytesReceived(int bytesCount);

        void OnDownloadCompleted();
    }
}
