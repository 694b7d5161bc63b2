using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Page item showing the player's notes of one note group. A new container gets its own id, by
    /// which the popup finds its notes.
    /// </summary>
    public class NotesContainerViewModel : ViewModelBase<NotesContainer>
    {
        private string noteGroupTitle;

        public NotesContainerViewModel(NotesContainer model, object parent = null)
            : base(model, parent)
        {
        }

        public Guid Id { get; private set; }

        public override void SetModel(NotesContainer model)
        {
            base.SetModel(model);
            if (model.Id == Guid.Empty)
            {
                model.Id = Guid.NewGuid();
            }

            Id = model.Id;
            NoteGroupTitle = model.NoteGroupTitle;
        }

        public override NotesContainer GetModel(NotesContainer model)
        {
            model.Id = Id;
            model.NoteGroupTitle = NoteGroupTitle;
            return model;
        }

        public string NoteGroupTitle
        {
            get { return noteGroupTitle; }
            set
            {
                noteGroupTitle = value;
                RaisePropertyChanged(nameof(NoteGroupTitle));
            }
        }
    }
}
