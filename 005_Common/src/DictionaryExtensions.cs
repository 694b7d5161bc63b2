using System.Collections.Generic;

namespace Common
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key, or default when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }

        /// <summary>
        /// Sets the value under the key, adding the key when it is missing.
        /// </summary>
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Adds the item to the list under the key, starting a new list when the key is missing.
        /// </summary>
        public static void AddOrAddToList<TKey, TItem>(this IDictionary<TKey, List<TItem>> dictionary, TKey key, TItem item)
        {
            if (!dictionary.TryGetValue(key, out var list) || list == null)
                dictionary[key] = list = new List<TItem>();

            list.Add(item);
        }

        /// <summary>
        /// Removes the key if present; true when it was removed.
        /// </summary>
        public static bool RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.Remove(key);
        }
    }
}
