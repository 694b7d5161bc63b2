namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// Download links of the side software, in English and Russian. The server sends them with the
    /// version info; they are null until then.
    /// </summary>
    public static class ExternalUrlProvider
    {
        public static string StarsHelperUrlEn { get; set; }
        public static string StarsHelperUrlRu { get; set; }
        public static string SessionLordUrl { get; set; }
        public static string IPokerToolsEn { get; set; }
        public static string IPokerToolsRu { get; set; }
        public static string MPNToolsUrlEn { get; set; }
        public static string MPNToolsUrlRu { get; set; }
        public static string WPNToolsUrlEn { get; set; }
        public static string WPNToolsUrlRu { get; set; }
        public static string StarsCaptionUrlEn { get; set; }
        public static string StarsCaptionUrlRu { get; set; }
        public static string PartyCaptionUrlEn { get; set; }
        public static string PartyCaptionUrlRu { get; set; }
        public static string PacificCaptionUrlEn { get; set; }
        public static string PacificCaptionUrlRu { get; set; }
    }
}
