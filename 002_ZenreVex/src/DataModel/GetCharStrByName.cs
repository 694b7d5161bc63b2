using System.Reflection;

namespace ZenreVex.DataModel
{
    public partial class GetCharStrByName
    {
        /// <summary>
        /// The object's public Name (property or field), or its ToString result when it has none.
        /// </summary>
        public string GetCharString(object obj)
        {
            var type = obj.GetType();
            var property = type.GetProperty("Name", BindingFlags.Public | BindingFlags.Instance);

            if (property != null && property.GetIndexParameters().Length == 0)
                return property.GetValue(obj)?.ToString();

            var field = type.GetField("Name", BindingFlags.Public | BindingFlags.Instance);
            return field != null ? field.GetValue(obj)?.ToString() : obj.ToString();
        }
    }
}
