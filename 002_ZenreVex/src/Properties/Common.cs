/*
 * Exposes the strings of the embedded Common resources as static properties. Each getter asks one
 * shared ResourceManager for its key on every read, passing Culture. Nothing is cached here, so a
 * change of Culture shows on the next read.
 */
using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of Common.resx (embedded as ZenreVex.Properties.Common.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Created on the first read of ResourceManager and reused afterwards; every resource class
        /// here keeps its own.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's name, or GetString throws
        /// MissingManifestResourceException on the first lookup.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.Common", typeof(Common).Assembly));

        /// <summary>
        /// Null unless set, in which case GetString uses the current UI culture. Either way,
        /// lookups fall back through parent cultures to the neutral resources. It affects only this
        /// class's strings.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The key is a string literal, so renaming the property leaves the lookup unchanged. A key
        /// absent from every culture in the chain yields null.
        /// </summary>
        public static string Active => ResourceManager.GetString("Active", Culture);

        public static string All => ResourceManager.GetString("All", Culture);

        public static string AllTime => ResourceManager.GetString("AllTime", Culture);

        public static string AlreadyExists => ResourceManager.GetString("AlreadyExists", Culture);

        public static string AtLeastOne => ResourceManager.GetString("AtLeastOne", Culture);

        public static string BigLosses => ResourceManager.GetString("BigLosses", Culture);

        public static string BigWins => ResourceManager.GetString("BigWins", Culture);

        public static string Database => ResourceManager.GetString("Database", Culture);

        public static string Dynamic => ResourceManager.GetString("Dynamic", Culture);

        public static string Example => ResourceManager.GetString("Example", Culture);

        public static string FolderWithSameNameExists => ResourceManager.GetString("FolderWithSameNameExists", Culture);

        public static string FourOrMore => ResourceManager.GetString("FourOrMore", Culture);

        public static string Hand => ResourceManager.GetString("Hand", Culture);

        /// <summary>
        /// Looked up in Common; MainWindow.Hands reads its own file and can hold a different text.
        /// </summary>
        public static string Hands => ResourceManager.GetString("Hands", Culture);

        public static string HoursAbbreviation => ResourceManager.GetString("HoursAbbreviation", Culture);

        public static string Initial => ResourceManager.GetString("Initial", Culture);

        public static string LastMonth => ResourceManager.GetString("LastMonth", Culture);

        public static string MinutesAbbreviation => ResourceManager.GetString("MinutesAbbreviation", Culture);

        public static string None => ResourceManager.GetString("None", Culture);

        public static string Not => ResourceManager.GetString("Not", Culture);

        public static string NotFound => ResourceManager.GetString("NotFound", Culture);

        public static string Reports => ResourceManager.GetString("Reports", Culture);

        public static string SearchDotted => ResourceManager.GetString("SearchDotted", Culture);

        public static string Sessions => ResourceManager.GetString("Sessions", Culture);

        public static string SixMonths => ResourceManager.GetString("SixMonths", Culture);

        public static string Three => ResourceManager.GetString("Three", Culture);

        public static string ThreeMonths => ResourceManager.GetString("ThreeMonths", Culture);

        public static string Two => ResourceManager.GetString("Two", Culture);
    }
}
