namespace ZenreVex.Common
{
    /// <summary>
    /// A container that decides how a click (with Ctrl, Shift or the right button) changes the
    /// selection of its elements.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
