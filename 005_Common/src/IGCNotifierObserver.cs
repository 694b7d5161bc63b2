namespace Common
{
    /// <summary>
    /// Told by GCNotifier when a full garbage collection is near and when it has finished.
    /// </summary>
    public interface IGCNotifierObserver
    {
        void OnFullGCApproach();

        void OnFullGCCompleted();
    }
}
