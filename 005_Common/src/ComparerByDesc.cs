/*
 * Orders items by a selected key in descending order: Compare swaps its arguments, so items with
 * keys 1 and 2 get the comparer's result for 2 against 1.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class ComparerByDesc<T, K> : IComparer<T>
    {
        private readonly Func<T, K> _func;
        private readonly IComparer<K> _comparer;

        public ComparerByDesc(Func<T, K> func, IComparer<K> comparer)
        {
            _func = func;
            _comparer = comparer;
        }

        public int Compare(T x, T y)
        {
            return _comparer.Compare(_func(y), _func(x));
        }
    }
}
