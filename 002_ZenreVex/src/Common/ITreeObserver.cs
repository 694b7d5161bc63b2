namespace ZenreVex.Common
{
    /// <summary>
    /// Hears of changes the user makes in a folder tree, to repeat them elsewhere (other trees, the
    /// folders on disk).
    /// </summary>
    public interface ITreeObserver
    {
        void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination);

        void OnFolderDeleted(FolderTreeItem folder);

        void OnFolderCreated(FolderTreeItem folder);

        void OnFolderRenamed(FolderTreeItem folder, string previousFolderName);
    }
}
