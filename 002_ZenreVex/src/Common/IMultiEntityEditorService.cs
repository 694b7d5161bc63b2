namespace ZenreVex.Common
{
    /// <summary>
    /// Opens an entity of type T in its editor window: ShowEditor without waiting, ShowEditorDialog
    /// as a modal dialog that returns the saved entity, or null when it was cancelled.
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        void ShowEditor(T entity);

        T ShowEditorDialog(T entity);
    }
}
