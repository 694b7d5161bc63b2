using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Page item showing the player's hands; it has no settings of its own.
    /// </summary>
    public class HandsContainerViewModel : ViewModelBase<HandsContainer>
    {
        public HandsContainerViewModel(HandsContainer model, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, parent)
        {
            UndoRedoManager = undoRedoManager;
        }

        public UndoRedoManager UndoRedoManager { get; }
    }
}
