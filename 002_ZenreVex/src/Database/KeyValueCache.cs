using System.Collections.Generic;

namespace ZenreVex.Database
{
    /// <summary>
    /// Values loaded once per key and kept until cleared. Thread-safe; CachedItems is the lock.
    /// </summary>
    public class KeyValueCache<TKey, TValue>
    {
        protected readonly Dictionary<TKey, TValue> CachedItems = new Dictionary<TKey, TValue>();

        private readonly IItemLoader<TKey, TValue> loader;

        public KeyValueCache()
        {
        }

        public KeyValueCache(IItemLoader<TKey, TValue> loader)
        {
            this.loader = loader;
        }

        /// <summary>
        /// Loads the value of a key not cached yet: with the loader, or the default value without
        /// one.
        /// </summary>
        public virtual TValue LoadItem(TKey key)
        {
            return loader != null ? loader.LoadItem(key) : default(TValue);
        }

        /// <summary>
        /// The cached value, loaded (outside the lock) and cached on first request.
        /// </summary>
        public TValue GetItem(TKey key)
        {
            lock (CachedItems)
            {
                if (CachedItems.TryGetValue(key, out TValue cached))
                    return cached;
            }

            TValue value = LoadItem(key);
            lock (CachedItems)
            {
                // Another thread may have loaded it meanwhile; its value is kept.
                if (CachedItems.TryGetValue(key, out TValue cached))
                    return cached;
                CachedItems.Add(key, value);
            }
            return value;
        }

        public void Clear()
        {
            lock (CachedItems)
                CachedItems.Clear();
        }
    }
}
