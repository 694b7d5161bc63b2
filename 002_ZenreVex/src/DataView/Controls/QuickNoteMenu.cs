using System.Collections.Generic;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// A menu of one item on a hand view whose entries are the note groups: picking one saves a note
    /// on the player in that group holding the hand.
    /// </summary>
    public class QuickNoteMenu : Menu
    {
        private readonly MenuItem rootItem = new MenuItem();

        public object RootHeader
        {
            get => rootItem.Header;
            set => rootItem.Header = value;
        }

        public QuickNoteMenu(IEnumerable<NoteGroup> noteGroups, NicknameRoom player, Hand hand)
        {
            foreach (NoteGroup noteGroup in noteGroups)
            {
                rootItem.Items.Add(new MenuItem
                {
                    Header = noteGroup.Title,
                    Command = new RelayCommand(() => AddNote(noteGroup, player, hand))
                });
            }

            Items.Add(rootItem);
        }

        private static void AddNote(NoteGroup noteGroup, NicknameRoom player, Hand hand)
        {
            var provider = Workflow.Get<PlayerNotesProvider>();
            PlayerNotes notes = provider.GetNotes(player);
            notes.Notes.Add(new Note
            {
                NoteGroupId = noteGroup.Id,
                NoteGroupName = noteGroup.Title,
                Data = NotesHelper.CreateNoteBoxData(null, hand, player.Nickname)
            });
            provider.Save(notes, 0);
        }
    }
}
