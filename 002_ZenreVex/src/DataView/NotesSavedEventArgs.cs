using System;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The notes of a player were saved after a change to the notes of one filter's statistic (0
    /// for the notes panels).
    /// </summary>
    public class NotesSavedEventArgs : EventArgs
    {
        public NicknameRoom Player { get; }
        public int FilterId { get; }
        public PlayerNotes PlayerNotes { get; }

        public NotesSavedEventArgs(NicknameRoom player, int filterId, PlayerNotes playerNotes)
        {
            Player = player;
            FilterId = filterId;
            PlayerNotes = playerNotes;
        }
    }
}
