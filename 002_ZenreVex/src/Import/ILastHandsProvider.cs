using System.Collections.Generic;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A player's latest hands from the database, newest first.
    /// </summary>
    public interface ILastHandsProvider
    {
        IEnumerable<Hand> GetLastHands(NicknameRoom player, int count);

        /// <summary>
        /// Only the hands in which the player's cards were shown.
        /// </summary>
        IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int count);
    }
}
