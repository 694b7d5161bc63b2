/*
 * Keeps one player's results per tournament, keyed by tournament id and serialized with
 * protobuf-net through the Summaries dictionary. Every read and update runs under one private
 * lock, so hand counts, results and rebuy counts can arrive from different threads in any order.
 * Each update method creates the entry the first time it sees a tournament id and otherwise merges
 * into the stored summary; Add folds in a whole other collection the same way. Reads return new
 * lists, so callers can enumerate them after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerTournamentSummaries
    {
        /// <summary>
        /// Public so it can be serialized; code that reads or writes it directly bypasses m_Locker.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, PlayerTournamentSummary> Summaries;

        /// <summary>
        /// Shared by every method below; it is not a ProtoMember, so it is never serialized.
        /// </summary>
        private readonly object m_Locker = new object();

        #region Get

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerTournamentSummary GetSummary(int tournamentId)
        {
            lock (m_Locker)
            {
                // GetValue comes from the extension namespaces; Add relies on a null result
                // meaning the id is unknown.
                return Summaries.GetValue(tournamentId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerTournamentSummary> GetAllSummaries()
        {
            lock (m_Locker)
            {
                // The new list holds the entries present at call time, and later additions to
                // Summaries do not appear in it.
                return Summaries.Values.ToList();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerTournamentSummary> GetAllSummariesSorted()
        {
            lock (m_Locker)
            {
                // Entries created only by IncrementRebuys or UpdateSummary still hold default
                // DateStart, so they sort first.
                return Summaries.Values.OrderBy(x => x.DateStart).ToList();
            }
        }

        #endregion


        #region Update

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementRebuys(int tournamentId, int rebuysCount)
        {
            lock (m_Locker)
            {
                PlayerTournamentSummary summary;
                if (!Summaries.TryGetValue(tournamentId, out summary))
                {
                    // A rebuy seen before any hand creates the summary with only the id and rebuy
                    // count set, and later hands fill in the counts and dates.
                    Summaries.Add(tournamentId, new PlayerTournamentSummary
                    {
                        TournamentId = tournamentId,
                        RebuysCount = (Int16)rebuysCount
                    });
                }
                else
                {
                    summary.RebuysCount += (Int16) rebuysCount;
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSummary(int tournamentId, double prize, int place, double bounty)
        {
            lock (m_Locker)
            {
                PlayerTournamentSummary summary;
                if (!Summaries.TryGetValue(tournamentId, out summary))
                {
                    // A first result stores prize and bounty together as a single float Prize.
                    Summaries.Add(tournamentId, new PlayerTournamentSummary
                    {
                        TournamentId = tournamentId,
                        Place = place,
                        Prize = (float)(prize + bounty)
                    });
                }
                else
                {
                    // A place of 0 is treated as unknown and keeps the stored place.
                    if (place != 0) 
                        summary.Place = place;
                    
                    // Prize and bounty are added separately, each only when IsAlmostZero(0.00001)
                    // rejects it; for example, stored 10 plus prize 5 and bounty 2 gives 17.
                    if (!prize.IsAlmostZero(0.00001))
                        summary.Prize += (float)prize;

                    if (!bounty.IsAlmostZero(0.00001))
                        summary.Prize += (float)bounty;
                }
            }
        }

        /// <summary>
        /// Increments HandsCount in existing PlayerTournamentSummary and updates it's start and end date,
        /// or creates new PlayerTournamentSummary with HandsCount equals 1 and given DatePlayed as start and end date
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHandsCountAndDates(Hand hand)
        {
            lock (m_Locker)
            {
                PlayerTournamentSummary summary;
                if (!Summaries.TryGetValue(hand.TournamentInfo.TournamentId, out summary))
                {
                    Summaries.Add(hand.TournamentInfo.TournamentId, 
                                    new PlayerTournamentSummary
                                    {
                                        TournamentId = hand.TournamentInfo.TournamentId,
                                        HandsCount = 1,
                                        DateStart = hand.DatePlayed,
                                        DateEnd = hand.DatePlayed
                                    });
                }
                else
                {
                    summary.HandsCount++;
                    // Summaries created by IncrementRebuys or UpdateSummary still hold
                    // default(DateTime), which Min would keep forever, so the first hand replaces
                    // it outright.
                    summary.DateStart = (summary.DateStart != default(DateTime)) ? DateTimeHelper.Min(summary.DateStart, hand.DatePlayed) : hand.DatePlayed;
                    // No such check is needed here because default(DateTime) is the smallest
                    // DateTime, so Max picks the hand's date over it.
                    summary.DateEnd = DateTimeHelper.Max(summary.DateEnd, hand.DatePlayed);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerTournamentSummaries summaries)
        {
            lock (m_Locker)
            {
                foreach (PlayerTournamentSummary summary in summaries.Summaries.Values)
                {
                    // GetSummary takes m_Locker again on the same thread, which the C# lock
                    // statement allows because it is reentrant.
                    PlayerTournamentSummary curSummary = GetSummary(summary.TournamentId);
                    if (curSummary == null)
                        Summaries.Add(summary.TournamentId, summary);
                    else
                        curSummary.Add(summary);
                }
            }
        }
        #endregion
    }

}
