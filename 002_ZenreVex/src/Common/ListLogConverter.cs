using System.Collections;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes a list for the log as "[a, b, c]", each item by its ToString.
    /// </summary>
    public class ListLogConverter : global::Common.IConverter<object, string>
    {
        public string Convert(object obj)
        {
            if (!(obj is IEnumerable items))
                return obj?.ToString() ?? "null";
            return "[" + string.Join(", ", items.Cast<object>().Select(x => x?.ToString() ?? "null")) + "]";
        }
    }
}
