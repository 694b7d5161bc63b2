/*
 * Carries the dialog's choices into LockConfigHelper.LockConfig; null limits and false flags leave
 * the matching object fields untouched.
 */
namespace LockConfig {
    public class LockConfigOptions {
        public string PackId;
        public string PackName;
        public double? MaxBb;
        public double? MaxBuyIn;
        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        public bool HideDisplayOptionsInHudEditor;
        public bool HideAutoDescriptions;
        public bool RemoveIfNotPurchased;
        public bool HideExpressionStatsInEditor;
    }
}
