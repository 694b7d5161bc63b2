namespace ZenreVex.Common
{
    /// <summary>
    /// A container of selectable elements (a filter editor tab, the preflop range grid, a stat
    /// page) that decides what a click on one of its elements selects.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
