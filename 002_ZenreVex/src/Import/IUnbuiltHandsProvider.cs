using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// The stored hands statistics are not built for yet, in the order they are built in.
    /// </summary>
    public interface IUnbuiltHandsProvider
    {
        IEnumerable<Hand> GetUnbuiltHands();

        /// <summary>
        /// Only those played on or after minDatePlayed.
        /// </summary>
        IEnumerable<Hand> GetUnbuiltHands(DateTime minDatePlayed);

        int GetUnbuiltHandsCount();

        int GetUnbuiltHandsCount(DateTime minDatePlayed);

        bool HasBuiltHands();

        bool HasUnbuiltHands();

        /// <summary>
        /// Marks the hands built (their statistics are saved); gives how many were unbuilt.
        /// </summary>
        int SetHandsBuilt(List<int> handsIds);
    }
}
