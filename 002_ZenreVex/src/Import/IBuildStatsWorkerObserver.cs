using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a statistics build over hands: the hands handled, the saves of the cached
    /// players' statistics and the hands that failed.
    /// </summary>
    public interface IBuildStatsWorkerObserver : IEnumerationWorkerObserver<Hand>
    {
        void OnPreviewSavePlayersCache();

        void OnPlayersCacheSaved();

        void OnErrorInHand(Hand hand);
    }
}
