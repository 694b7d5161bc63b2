/*
 * Gets progress callbacks while a range report is built. Stages cover finding and processing
 * players, saving, and loading data.
 */
namespace ZenreVex.RangeResearch {
    public interface IRangeReportBuildObserver {
        void OnFindingPlayersStarted();
        void OnFindingPlayersCompleted();
        void OnFindingPlayerProcessed();
        void OnPlayerFound();
        void OnSavingStarted();
        void OnSavingCompleted();
        void OnLoadingDataStarted();
        void OnPlayersDataLoaded();
        void OnLoadingDataCompleted();
    }
}
