namespace ZenreVex.Common
{
    /// <summary>
    /// Opens an entity of type T in its editor window.
    /// </summary>
    public interface IMultiEntityEditorService<in T> where T : MultiEntity
    {
        void ShowEditor(T entity);
    }
}
