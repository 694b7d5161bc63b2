using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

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

        /// <summary>
        /// Every item except those equal (by Equals) to the given one.
        /// </summary>
        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            return items.Where(x => !comparer.Equals(x, item));
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items.Where(x => x != null);
        }

        /// <summary>
        /// The selected texts joined by the separator, e.g. [1, 2, 3] with "," gives "1,2,3"; an
        /// empty sequence gives an empty string.
        /// </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector, string separator = null)
        {
            var sb = new StringBuilder();
            var first = true;

            foreach (var item in items)
            {
                if (!first)
                    sb.Append(separator);

                sb.Append(selector(item));
                first = false;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The items' own texts joined by the separator.
        /// </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, string separator)
        {
            return items.AggregateToStr(x => x?.ToString(), separator);
        }

        /// <summary>
        /// The first item with the largest key, or default when there are none.
        /// </summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            return items.WithExtremeValue(keySelector, 1);
        }

        /// <summary>
        /// The first item with the smallest key, or default when there are none.
        /// </summary>
        public static T WithMinValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            return items.WithExtremeValue(keySelector, -1);
        }

        private static T WithExtremeValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            var result = default(T);
            var resultKey = default(TKey);
            var found = false;

            foreach (var item in items)
            {
                var key = keySelector(item);

                // Only a strictly better key replaces the result, so ties keep the earliest item.
                if (!found || sign * comparer.Compare(key, resultKey) > 0)
                {
                    result = item;
                    resultKey = key;
                    found = true;
                }
            }

            return result;
        }

        /// <summary>
        /// True once count items match; stops enumerating there.
        /// </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> items, int count, Func<T, bool> predicate)
        {
            if (count <= 0)
                return true;

            var matched = 0;

            foreach (var item in items)
            {
                if (predicate(item) && ++matched >= count)
                    return true;
            }

            return false;
        }

        public static ObservableCollection<TResult> ToObservableCollection<TSource, TResult>(this IEnumerable<TSource> items, Func<TSource, TResult> selector)
        {
            return new ObservableCollection<TResult>(items.Select(selector));
        }
    }
}
