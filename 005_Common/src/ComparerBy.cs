/*
 * Orders items by a key taken from each with the given selector, comparing the keys with the given
 * key comparer in ascending order.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class ComparerBy<T, K> : IComparer<T>
    {
        private readonly Func<T, K> _func;
        private readonly IComparer<K> _comparer;

        public ComparerBy(Func<T, K> func, IComparer<K> comparer)
        {
            _func = func;
            _comparer = comparer;
        }

        public int Compare(T x, T y)
        {
            return _comparer.Compare(_func(x), _func(y));
        }
    }
}
