using System.Globalization;
using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// The strings of Config.resx (embedded as ZenreVex.Properties.Config.resources), looked up in
    /// Culture or, when it is null, in the current UI culture.
    /// </summary>
    public class Config
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.Config", typeof(Config).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string ExpressionResultShouldBeBool => ResourceManager.GetString("ExpressionResultShouldBeBool", Culture);

        public static string ExpressionResultShouldBeNumeric => ResourceManager.GetString("ExpressionResultShouldBeNumeric", Culture);
    }
}
