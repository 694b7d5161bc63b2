namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content whose entity can be opened in its editor.
    /// </summary>
    public interface IHasEditExecute
    {
        void EditExecute();
    }
}
