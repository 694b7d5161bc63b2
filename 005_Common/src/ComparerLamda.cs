using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Compares and hashes items through lambdas: the key to order by, the hash code, and whether
    /// the order is ascending. Equal keys make equal items.
    /// </summary>
    public class ComparerLamda<T> : IComparer<T>, IEqualityComparer<T>
    {
        private readonly Func<T, IComparable> _key;
        private readonly Func<T, int> _hash;
        private readonly bool _ascending;

        public ComparerLamda(Func<T, IComparable> key, Func<T, int> hash, bool ascending)
        {
            _key = key;
            _hash = hash;
            _ascending = ascending;
        }

        public int Compare(T x, T y)
        {
            int result = Comparer<IComparable>.Default.Compare(_key(x), _key(y));
            return _ascending ? result : -result;
        }

        public bool Equals(T x, T y)
        {
            return Compare(x, y) == 0;
        }

        public int GetHashCode(T obj)
        {
            return _hash(obj);
        }
    }
}
