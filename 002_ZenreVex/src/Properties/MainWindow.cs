/*
 * Gives static access to the embedded MainWindow strings. Each property forwards its key to a
 * ResourceManager created on first use, with Culture as the lookup culture. Texts therefore follow
 * Culture, or the current UI culture, as it stands at the time of each read.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of MainWindow.resx (embedded as ZenreVex.Properties.MainWindow.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class MainWindow
    {
        /// <summary>
        /// Cached after the first read of ResourceManager; later reads reuse it.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.MainWindow", typeof(MainWindow).Assembly));

        /// <summary>
        /// Null means the current UI culture. It governs only this class's properties.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Fetched anew on every read; nothing here stores the returned text.
        /// </summary>
        public static string AreYouSureClearStats => ResourceManager.GetString("AreYouSureClearStats", Culture);

        public static string BuildStats => ResourceManager.GetString("BuildStats", Culture);

        public static string BuildStatsConsistencyError => ResourceManager.GetString("BuildStatsConsistencyError", Culture);

        public static string BuildStatsOperationDescription => ResourceManager.GetString("BuildStatsOperationDescription", Culture);

        public static string CopyHandHistory => ResourceManager.GetString("CopyHandHistory", Culture);

        public static string CountingHandsUpToDate => ResourceManager.GetString("CountingHandsUpToDate", Culture);

        public static string DownloadingRequiredUpdate => ResourceManager.GetString("DownloadingRequiredUpdate", Culture);

        public static string Duplicates => ResourceManager.GetString("Duplicates", Culture);

        /// <summary>
        /// Reads Hands from the MainWindow resources, independently of Common.Hands.
        /// </summary>
        public static string Hands => ResourceManager.GetString("Hands", Culture);

        public static string HandsPerSecond => ResourceManager.GetString("HandsPerSecond", Culture);

        public static string ImportPeriodAll => ResourceManager.GetString("ImportPeriodAll", Culture);

        public static string ImportPeriodMonths => ResourceManager.GetString("ImportPeriodMonths", Culture);

        public static string ImportWithoutFilters => ResourceManager.GetString("ImportWithoutFilters", Culture);

        /// <summary>
        /// The lookup uses this exact spelling, so the resx entry must carry the same key.
        /// </summary>
        public static string LighImportConsistencyWarning => ResourceManager.GetString("LighImportConsistencyWarning", Culture);

        public static string LoadingHandHistories => ResourceManager.GetString("LoadingHandHistories", Culture);

        public static string LoadingHandHistoriesIntoDb => ResourceManager.GetString("LoadingHandHistoriesIntoDb", Culture);

        public static string LoadingPlayersBaseStats => ResourceManager.GetString("LoadingPlayersBaseStats", Culture);

        public static string MarkHand => ResourceManager.GetString("MarkHand", Culture);

        public static string PreparingDatabase => ResourceManager.GetString("PreparingDatabase", Culture);

        public static string RegistrationSuccessMsg => ResourceManager.GetString("RegistrationSuccessMsg", Culture);

        public static string UnmarkHand => ResourceManager.GetString("UnmarkHand", Culture);

        /// <summary>
        /// The same rule applies: the literal key must match the resx entry character for
        /// character, or the getter returns null.
        /// </summary>
        public static string YouCantCangePlayerDuringImport => ResourceManager.GetString("YouCantCangePlayerDuringImport", Culture);
    }
}
