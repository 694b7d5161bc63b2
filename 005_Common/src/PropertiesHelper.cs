using System.Reflection;

namespace Common
{
    /// <summary>
    /// Looks up a string property of a resource class (T) by its name.
    /// </summary>
    public static class PropertiesHelper<T>
    {
        /// <summary>
        /// The text of T's static string property of that name, or the name itself when T has no
        /// such property.
        /// </summary>
        public static string GetValue(string name)
        {
            var property = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return property?.GetValue(null, null) as string ?? name;
        }
    }
}
