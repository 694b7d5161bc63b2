/*
 * Gives each player a stub statistics record marked IsPartial instead of reading from the
 * database. It drains the whole cache to the database in one pass through
 * SavePsdCachePartialCopyIn.
 */
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using System.Linq;

namespace ZenreVex.Database
{
    public class PsdPartialCache : PsdCache
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PlayersStatisticsData LoadItem(NicknameRoom player)
        {            
            return new PlayersStatisticsData() { Player = player, IsPartial = true };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FlushAllItems()
        {
            List<PlayersStatisticsData> playersStatisticsDatasCopy;
           
            //в кеше накопились значения, их нужно записать в бд, и очистить кеш
            //лочим кеш
            lock (CachedItems)
            {
                // The entries are copied and the cache cleared inside the lock. The slower
                // database writes then run outside it, so other threads can add to the cache again
                // meanwhile.
                playersStatisticsDatasCopy = CachedItems.Values.ToList();
                CachedItems.Clear();
            }

            var idSaveJob = IdHelper.GenerateUniqueId();

            using (var updatePsdCache = new SavePsdCachePartialCopyIn())
            {
                //записываем данные в бд, из скопированного списка
                for (int i = 0; i < playersStatisticsDatasCopy.Count; i++)
                {
                    LogSessions.Main.IncCounter(string.Format("SavedPsd tot = {0}, {1}", playersStatisticsDatasCopy.Count, idSaveJob));
                    var o = playersStatisticsDatasCopy[i];
                    // Clearing the list slot drops the list's reference to each record once it has
                    // been taken for writing.
                    playersStatisticsDatasCopy[i] = null;
                    // Locking the record keeps other code that locks the same record from changing
                    // it while Write reads it.
                    lock (o)
                    {
                        updatePsdCache.Write(o);
                    }
                }
            }
        }
    }
}
