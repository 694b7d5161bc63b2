namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// A part of an editor with its own undo history; undo and redo commands act on the manager of
    /// the scope that is selected.
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; }
    }
}
