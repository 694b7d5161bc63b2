namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// One step of undo history: applied to the target, it restores the state the target had
    /// before a change. The setters that run it push the opposite step again, which is how redo
    /// gets its entry.
    /// </summary>
    public delegate void UndoRedoOperation<T>(T target);
}
