using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A set whose items added with AddExpirable leave it once their lifetime has passed; expired
    /// items are dropped on the next AddExpirable. Not thread-safe: callers lock.
    /// </summary>
    public class ExpirableHashSet<T> : HashSet<T>
    {
        private readonly TimeSpan _lifetime;
        private readonly Queue<(T Item, DateTime Expires)> _expiries = new Queue<(T Item, DateTime Expires)>();

        public ExpirableHashSet(TimeSpan lifetime)
        {
            _lifetime = lifetime;
        }

        /// <summary>
        /// Adds the item for the set's lifetime; false when it is in the set already.
        /// </summary>
        public bool AddExpirable(T item)
        {
            var now = DateTime.UtcNow;
            while (_expiries.Count > 0 && _expiries.Peek().Expires <= now)
                Remove(_expiries.Dequeue().Item);

            if (!Add(item))
                return false;

            _expiries.Enqueue((item, now + _lifetime));
            return true;
        }
    }
}
