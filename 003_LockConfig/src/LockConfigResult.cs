/*
 * Per-type counts of objects LockConfig wrote into the pack folder.
 */
namespace LockConfig {
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
}
