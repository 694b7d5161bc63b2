using System.Collections.Generic;

namespace ZenreVex.Database
{
    /// <summary>
    /// Game numbers of one room known to be stored, and the smallest of them (long.MaxValue while
    /// empty). CheckDuplicates keeps every stored number from MinValue up in here.
    /// </summary>
    public class HashNumbers
    {
        private readonly HashSet<long> numbers = new HashSet<long>();

        public long MinValue { get; private set; } = long.MaxValue;

        public bool Contains(long gamenumber)
        {
            return numbers.Contains(gamenumber);
        }

        public void Add(long gamenumber)
        {
            numbers.Add(gamenumber);
            if (gamenumber < MinValue)
                MinValue = gamenumber;
        }
    }
}
