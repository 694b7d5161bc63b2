/*
 * Provides the embedded PopupHudEditor strings as static properties. Each one is resolved on read
 * by a shared, lazily created ResourceManager, in Culture or, when that is null, in the current UI
 * culture.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of PopupHudEditor.resx (embedded as ZenreVex.Properties.PopupHudEditor.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class PopupHudEditor
    {
        /// <summary>
        /// Kept after first creation, and separate from the managers of the other resource classes.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.PopupHudEditor", typeof(PopupHudEditor).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string DoNotShow => ResourceManager.GetString("DoNotShow", Culture);

        public static string DontShowWhenPlayerHits => ResourceManager.GetString("DontShowWhenPlayerHits", Culture);

        public static string HerosPosition => ResourceManager.GetString("HerosPosition", Culture);

        public static string InitialStacksize => ResourceManager.GetString("InitialStacksize", Culture);

        public static string OfTheFollowingFilters => ResourceManager.GetString("OfTheFollowingFilters", Culture);

        public static string PlayerPosition => ResourceManager.GetString("PlayerPosition", Culture);

        public static string SelectFilterTemplate => ResourceManager.GetString("SelectFilterTemplate", Culture);

        public static string ShowOn => ResourceManager.GetString("ShowOn", Culture);

        public static string ShowWhenPlayerHits => ResourceManager.GetString("ShowWhenPlayerHits", Culture);

        /// <summary>
        /// Like every getter here, it returns null if the key is absent from all cultures in the
        /// fallback chain. The key literal must match the resx entry exactly.
        /// </summary>
        public static string WrongNamingRules => ResourceManager.GetString("WrongNamingRules", Culture);
    }
}
