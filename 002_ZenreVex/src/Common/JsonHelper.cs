using Newtonsoft.Json;

namespace ZenreVex.Common
{
    /// <summary>
    /// Objects as indented JSON, for the logs.
    /// </summary>
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }
    }
}
