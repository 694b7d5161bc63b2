namespace ZenreVex.Common
{
    /// <summary>
    /// Follows the download of an update file from its start to its end.
    /// </summary>
    public interface IDownloadProgressObserver
    {
        void OnDownloadStarted();

        void OnDownloadSizeKnown(int bytesToDownloadCount);

        /// <summary>
        /// Called after each received block with the block's size.
        /// </summary>
        void OnBytesReceived(int bytesCount);

        void OnDownloadCompleted();
    }
}
