using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of RangeResearch.resx (embedded as ZenreVex.Properties.RangeResearch.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class RangeResearch
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.RangeResearch", typeof(RangeResearch).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string EmptyDatabaseMsg => ResourceManager.GetString("EmptyDatabaseMsg", Culture);

        public static string PlayersFound => ResourceManager.GetString("PlayersFound", Culture);

        public static string VerifyExpressoinMsg => ResourceManager.GetString("VerifyExpressoinMsg", Culture);
    }
}
