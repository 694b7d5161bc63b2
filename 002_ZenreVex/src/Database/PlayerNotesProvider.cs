using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps the notes on players: one file per player in a folder per room, read once and cached.
    /// </summary>
    public class PlayerNotesProvider
    {
        private readonly string notesDir;
        private readonly Dictionary<(string, Rooms), PlayerNotes> cache = new Dictionary<(string, Rooms), PlayerNotes>();
        private readonly object sync = new object();

        public PlayerNotesProvider() : this(Path.Combine(PathsProvider.ConfigDir, "Notes"))
        {
        }

        public PlayerNotesProvider(string notesDir)
        {
            this.notesDir = notesDir;
        }

        /// <summary>
        /// The player's notes; a player without notes gets an empty list (not stored until saved).
        /// </summary>
        public PlayerNotes GetNotes(NicknameRoom player)
        {
            lock (sync)
            {
                var key = (player.Nickname, player.Room);
                if (cache.TryGetValue(key, out PlayerNotes notes))
                    return notes;

                notes = Read(player) ?? new PlayerNotes { Player = player };
                cache[key] = notes;
                return notes;
            }
        }

        /// <summary>
        /// Writes the player's notes and announces the change to the statistic of filterId (0 for
        /// the notes panels).
        /// </summary>
        public void Save(PlayerNotes notes, int filterId)
        {
            lock (sync)
            {
                cache[(notes.Player.Nickname, notes.Player.Room)] = notes;
                string path = GetFilePath(notes.Player);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, ProtoHelper.SerializeToBytes(notes));
            }

            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Publish(new NotesSavedEventArgs(notes.Player, filterId, notes));
        }

        private PlayerNotes Read(NicknameRoom player)
        {
            string path = GetFilePath(player);
            if (!File.Exists(path))
                return null;

            try
            {
                PlayerNotes notes = ProtoHelper.Deserialize<PlayerNotes>(File.ReadAllBytes(path));
                notes.Player = player;
                notes.Notes = notes.Notes ?? new List<Note>();
                return notes;
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("PlayerNotesProvider: cannot read " + path, e);
                return null;
            }
        }

        /// <summary>
        /// The nickname is escaped so that any nickname makes a valid file name.
        /// </summary>
        private string GetFilePath(NicknameRoom player)
        {
            return Path.Combine(notesDir, ((int)player.Room).ToString(), Uri.EscapeDataString(player.Nickname ?? "") + ".notes");
        }
    }
}
