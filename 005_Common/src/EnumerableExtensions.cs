using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item in order; the sequence is enumerated once.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items.Where(x => x != null);
        }
    }
}
