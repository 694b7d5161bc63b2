using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        /// <summary>
        /// Inserts the item at the index; the collection tells its views of the change.
        /// </summary>
        public static void InsertAndRefresh<T>(this ObservableCollection<T> collection, int index, T item)
        {
            collection.Insert(Math.Min(Math.Max(index, 0), collection.Count), item);
        }
    }
}
