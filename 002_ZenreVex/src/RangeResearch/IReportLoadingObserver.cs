/*
 * Gets a callback each time a player's data has been loaded.
 */
namespace ZenreVex.RangeResearch {
    public interface IReportLoadingObserver {
        void OnPlayerDataLoaded();
    }
}
