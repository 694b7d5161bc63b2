namespace ZenreVex.Import
{
    /// <summary>
    /// Follows an EnumerationWorker: its life and each item it has handled.
    /// </summary>
    public interface IEnumerationWorkerObserver<in T> : IWorkerObserver
    {
        void OnItemHandled(T item);
    }
}
