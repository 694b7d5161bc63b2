/*
 * Decides whether a hand number has already been imported for a room, using one HashNumbers cache
 * per room that is filled lazily from GamenumbersDatabaseProvider. Init builds a cache for every
 * integer between the lowest and highest Rooms values. DoesHandsExistsInDb is the main entry
 * point. It checks the cache first, and only queries the database when the number is below the
 * cache's MinValue. Cache access in DoesHandsExistsInDb is serialized by locker, but Reset and
 * ClearCache do not take that lock.
 */
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    public class CheckDuplicates
    {
        private readonly GamenumbersDatabaseProvider gdp;
        private readonly Dictionary<Rooms, HashNumbers> gamenumbers;
        private int cacheSize;
        private int maxCacheSize;

        private readonly object locker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckDuplicates()
        {
            gdp = new GamenumbersDatabaseProvider();
            gamenumbers = new Dictionary<Rooms, HashNumbers>();
            locker = new object();
            Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
            // Every integer from the smallest to the largest Rooms value gets its own entry,
            // including gaps: enum values 1, 2 and 5 produce keys 1 through 5.
            int endIndex = EnumHelper.GetValues<Rooms>().Max(x => (int)x);
            int startIndex = EnumHelper.GetValues<Rooms>().Min(x => (int)x);

            for (int i = startIndex; i < endIndex + 1; i++)
            {
                // Dictionary.Add throws on an existing key, so Init only runs against an empty
                // dictionary: once from the constructor, and again after Reset clears it.
                gamenumbers.Add((Rooms)i, new HashNumbers());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Clearing first keeps the Add calls in Init from hitting keys that already exist.
            gamenumbers.Clear();

            Init();
        }

        public int CashSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cacheSize;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => cacheSize = value;
        }

        public int MaxCashSize {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => maxCacheSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => maxCacheSize = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DoesHandsExistsInDb(Rooms room, long gamenumber)
        {
            lock (locker)
            {
                try
                {
                    //проверяем сразу в кеше и потом в бд

                    if (!gamenumbers[room].Contains(gamenumber))
                    {
                        // A number at or above MinValue is recorded without a database query. A
                        // lower number makes the code load stored numbers for the span between
                        // this number and MinValue, then check again.
                        if (gamenumber < gamenumbers[room].MinValue)
                        {
                            AddGamenumbers(room, gdp.GetGamenmbBetweenAndPrev(room, gamenumber, gamenumbers[room].MinValue));

                            if (gamenumbers[room].Contains(gamenumber))
                            {
                                return true;
                            }
                            // The number is still new after the database load, so it is recorded
                            // and the method returns false.
                            gamenumbers[room].Add(gamenumber);
                        }
                        else //to end
                        {
                            gamenumbers[room].Add(gamenumber);
                        }

                        return false;
                    }

                    return true;
                }
                catch (System.Exception ex)
                {
                    LogSessions.Import.LogExceptionUnique("in CheckDuplicates.DoesHandsExistsInDb", ex, null, Level.Warning);
                    // Any failure, such as a room with no cache entry after ClearCache, is logged
                    // and answered as true, so the hand is treated as a duplicate.
                    return true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCache()
        {
            // Unlike Reset, this leaves no room entries, so DoesHandsExistsInDb falls into its
            // catch and returns true until Reset runs.
            gamenumbers.Clear();
        }

        /// <summary>
        /// метод отменяет получение номеров раздач из бд. Однако есть нюанс, если он был начат, а потом отменен, в кеше будет не полная картина -> это может привести неправильному
        /// определению, что раздачи уже был импортирован.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelCommand()
        {
            gdp.CancelCommand();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddGamenumbers(Rooms r, IEnumerable<long> gamenumbers)
        {
            try
            {
                var temp = this.gamenumbers[r];

                if (gamenumbers != null)
                {
                    foreach (var item in gamenumbers)
                    {
                        //все должны быть уникальными
                        if (!temp.Contains(item))
                        {
                            temp.Add(item);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogSessions.Import.LogExceptionUnique("in CheckDuplicates.AddGamenumbers", ex, null, Level.Warning);
            }
        }
    }
}
