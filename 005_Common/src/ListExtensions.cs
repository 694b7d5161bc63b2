using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// Helpers for lists and other collections (List, ObservableCollection ...).
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Adds the item unless the collection already holds an equal one; true when it was added.
        /// </summary>
        public static bool AddIfNotContains<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
                return false;

            collection.Add(item);
            return true;
        }

        /// <summary>
        /// Removes the item if the collection holds it; true when it was removed.
        /// </summary>
        public static bool RemoveIfExists<T>(this ICollection<T> collection, T item)
        {
            return collection.Contains(item) && collection.Remove(item);
        }

        /// <summary>
        /// Removes every item that matches and returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            var toRemove = collection.Where(predicate).ToList();

            foreach (var item in toRemove)
                collection.Remove(item);

            return toRemove.Count;
        }

        /// <summary>
        /// Removes the last item; an empty list is left as it is.
        /// </summary>
        public static void RemoveLast<T>(this List<T> list)
        {
            if (list.Count > 0)
                list.RemoveAt(list.Count - 1);
        }

        /// <summary>
        /// Sorts the list in place by the key (stable: equal keys keep their order) and returns it.
        /// </summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> keySelector)
        {
            var sorted = list.OrderBy(keySelector).ToList();

            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        /// <summary>
        /// The item before the given one, or default when it is the first or not in the list.
        /// </summary>
        public static T PreviousTo<T>(this List<T> list, T item)
        {
            var index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// All items, starting after the first one that matches and wrapping round to end with it,
        /// e.g. [a, b, c, d] from c gives d, a, b, c. With no match the list is given from the start.
        /// </summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this List<T> list, Func<T, bool> predicate)
        {
            var index = list.FindIndex(x => predicate(x));

            for (var i = 1; i <= list.Count; i++)
                yield return list[(index + i) % list.Count];
        }

        /// <summary>
        /// The first item that matches; when none does, a new one is made from the constructor
        /// arguments, added and returned.
        /// </summary>
        public static T GetOrCreate<T>(this List<T> list, Func<T, bool> predicate, params object[] constructorArgs)
        {
            var item = list.FirstOrDefault(predicate);

            if (item == null)
            {
                item = (T)Activator.CreateInstance(typeof(T), constructorArgs);
                list.Add(item);
            }

            return item;
        }
    }
}
