namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content whose entity can be cloned; returns the clone, or null when there is none.
    /// </summary>
    public interface IHasCloneExecute
    {
        object CloneExecute();
    }
}
