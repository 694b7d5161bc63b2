using System;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// The data carried by a drag: one object per type, and the point where it was dropped.
    /// </summary>
    public class DragInfo
    {
        private readonly Dictionary<Type, object> data = new Dictionary<Type, object>();

        /// <summary>
        /// Where the drop happened, in the receiver's coordinates.
        /// </summary>
        public Point DropPoint { get; set; }

        /// <summary>
        /// Adds an object under its own type (replacing one of the same type); returns this drag.
        /// </summary>
        public DragInfo AddData<T>(T item)
        {
            data[typeof(T)] = item;
            return this;
        }

        /// <summary>
        /// The object of the given type (or of a type derived from it), or the default when the
        /// drag carries none.
        /// </summary>
        public T GetData<T>()
        {
            if (data.TryGetValue(typeof(T), out var exact))
                return (T)exact;
            foreach (var item in data.Values)
            {
                if (item is T found)
                    return found;
            }
            return default(T);
        }
    }
}
