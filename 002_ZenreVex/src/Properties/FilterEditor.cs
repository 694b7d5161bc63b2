/*
 * Exposes the embedded FilterEditor strings as static properties. Each one looks up its key
 * through one lazily built ResourceManager, in Culture or, when Culture is null, in the current UI
 * culture.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of FilterEditor.resx (embedded as ZenreVex.Properties.FilterEditor.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class FilterEditor
    {
        /// <summary>
        /// Built on first access. This class keeps its own manager and Culture, apart from the
        /// other resource classes.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.FilterEditor", typeof(FilterEditor).Assembly));

        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// A key missing from every culture in the fallback chain makes the getter return null
        /// rather than throw.
        /// </summary>
        public static string PlayerBets => ResourceManager.GetString("PlayerBets", Culture);

        public static string PlayerCalls => ResourceManager.GetString("PlayerCalls", Culture);

        public static string PlayerChecks => ResourceManager.GetString("PlayerChecks", Culture);

        public static string PlayerFolds => ResourceManager.GetString("PlayerFolds", Culture);

        public static string PlayerRaises => ResourceManager.GetString("PlayerRaises", Culture);

        public static string VillainBets => ResourceManager.GetString("VillainBets", Culture);

        public static string VillainCalls => ResourceManager.GetString("VillainCalls", Culture);

        public static string VillainChecks => ResourceManager.GetString("VillainChecks", Culture);

        public static string VillainFolds => ResourceManager.GetString("VillainFolds", Culture);

        public static string VillainRaises => ResourceManager.GetString("VillainRaises", Culture);
    }
}
