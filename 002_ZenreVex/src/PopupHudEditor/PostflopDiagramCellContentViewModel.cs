using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content drawing the postflop diagram of a filter over the cells it spans.
    /// </summary>
    public class PostflopDiagramCellContentViewModel : FilterContainerViewModel<PostflopDiagramCellContent>
    {
        public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }
    }
}
