namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a Worker's life: start, stop request, stop and completion.
    /// </summary>
    public interface IWorkerObserver
    {
        void OnPreviewStarted();

        void OnStarted();

        void OnPreviewStopped();

        void OnStopped();

        void OnCompleted();
    }
}
