using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// Extension methods hand processing and ranges use besides the collection and double helpers.
    /// </summary>
    public static class HandProcessingExtensions
    {
        /// <summary>
        /// The smallest key, or 0 when there are no items.
        /// </summary>
        public static int MinOrDefault<T>(this IEnumerable<T> items, Func<T, int> keySelector)
        {
            int? min = null;
            foreach (var item in items)
            {
                int key = keySelector(item);
                if (min == null || key < min)
                    min = key;
            }

            return min ?? 0;
        }

        /// <summary>
        /// Appends the text to the key's string, adding the key when it is missing.
        /// </summary>
        public static void AddOrAddToStr<TKey>(this IDictionary<TKey, string> dictionary, TKey key, string text)
        {
            dictionary[key] = dictionary.TryGetValue(key, out var current) ? current + text : text;
        }

        /// <summary>
        /// Index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return index;
                index++;
            }

            return -1;
        }

        /// <summary>
        /// The items converted one by one into a new list.
        /// </summary>
        public static List<TResult> ToList<TSource, TResult>(this IEnumerable<TSource> items, Func<TSource, TResult> selector)
        {
            return items.Select(selector).ToList();
        }
    }
}
