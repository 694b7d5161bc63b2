using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing the value of an expression stat.
    /// </summary>
    public class ExpressionStatCellContentViewModel : StatCellContentViewModel<ExpressionStat>
    {
        public ExpressionStatCellContentViewModel(StatCellContent<ExpressionStat> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }
    }
}
