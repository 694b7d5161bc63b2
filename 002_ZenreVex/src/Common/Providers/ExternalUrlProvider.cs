/*
 * A static holder of link strings that callers read straight from its public fields.
 * ReadLinksFromVersionInfo overwrites all fifteen fields in one pass from a VersionInfo. Any field
 * read before that call is null, and a later call replaces every value, including with any null
 * the VersionInfo carries.
 */
using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// The download and help links of the companion tools, as the server's VersionInfo gives them
    /// at start-up (English and Russian where there are two); null until then.
    /// </summary>
    public static class ExternalUrlProvider
    {
        public static string StarsHelperUrlEn;
        public static string StarsHelperUrlRu;
        public static string SessionLordUrl;
        /// <summary>
        /// The two IPokerTools fields lack the Url suffix that the other fields carry; use the
        /// names as they stand.
        /// </summary>
        public static string IPokerToolsEn;
        public static string IPokerToolsRu;
        public static string MPNToolsUrlEn;
        public static string MPNToolsUrlRu;
        public static string WPNToolsUrlEn;
        public static string WPNToolsUrlRu;
        public static string StarsCaptionUrlEn;
        public static string StarsCaptionUrlRu;
        public static string PartyCaptionUrlEn;
        public static string PartyCaptionUrlRu;
        public static string PacificCaptionUrlEn;
        public static string PacificCaptionUrlRu;

        /// <summary>
        /// versionInfo must not be null, because the first assignment dereferences it. The fields
        /// are set one after another with no lock, so a reader on another thread may see some links
        /// new and some old during the call.
        /// </summary>
        public static void ReadLinksFromVersionInfo(VersionInfo versionInfo)
        {
            StarsHelperUrlEn = versionInfo.StarsHelperUrlEn;
            StarsHelperUrlRu = versionInfo.StarsHelperUrlRu;
            SessionLordUrl = versionInfo.SessionLordUrl;
            IPokerToolsEn = versionInfo.IPokerToolsEn;
            IPokerToolsRu = versionInfo.IPokerToolsRu;
            MPNToolsUrlEn = versionInfo.MPNToolsUrlEn;
            MPNToolsUrlRu = versionInfo.MPNToolsUrlRu;
            WPNToolsUrlEn = versionInfo.WPNToolsUrlEn;
            WPNToolsUrlRu = versionInfo.WPNToolsUrlRu;
            StarsCaptionUrlEn = versionInfo.StarsCaptionUrlEn;
            StarsCaptionUrlRu = versionInfo.StarsCaptionUrlRu;
            PartyCaptionUrlEn = versionInfo.PartyCaptionUrlEn;
            PartyCaptionUrlRu = versionInfo.PartyCaptionUrlRu;
            PacificCaptionUrlEn = versionInfo.PacificCaptionUrlEn;
            PacificCaptionUrlRu = versionInfo.PacificCaptionUrlRu;
        }
    }
}
