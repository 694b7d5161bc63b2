namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content whose entity can be cloned and replaced by the clone; returns the clone, or
    /// null when there is none.
    /// </summary>
    public interface IHasCloneAndReplaceExecute
    {
        object CloneAndReplaceExecute();
    }
}
