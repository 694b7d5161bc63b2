using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes a dictionary for the log as "{key: value, ...}".
    /// </summary>
    public class DictionaryLogConverter<TKey, TValue> : global::Common.IConverter<object, string>
    {
        public string Convert(object obj)
        {
            if (!(obj is IDictionary<TKey, TValue> dictionary))
                return obj?.ToString() ?? "null";
            return "{" + string.Join(", ", dictionary.Select(kv => kv.Key + ": " + kv.Value)) + "}";
        }
    }
}
