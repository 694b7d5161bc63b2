using System.IO;

namespace ZenreVex.Common
{
    /// <summary>
    /// Walks folder trees: the root of an item and the place on disk of a folder or entity.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// The topmost folder above the item (the item itself when it is a folder without parent).
        /// </summary>
        public static FolderTreeItem GetRootFolder(ITreeItem item)
        {
            var folder = item as FolderTreeItem ?? item?.ParentFolder;
            while (folder?.ParentFolder != null)
                folder = folder.ParentFolder;
            return folder;
        }

        /// <summary>
        /// The folder's directory: the root's directory plus the folder's path below the root, e.g.
        /// "...\Config\Filters" for the root and "...\Config\Filters\A\B" for its folder A\B.
        /// </summary>
        public static string GetAbsolutePath(FolderTreeItem folder)
        {
            var root = GetRootFolder(folder);
            var rootDirectory = (root as RootFolder)?.RootDirectory ?? string.Empty;
            var relative = folder.GetFullPath().Substring(root.GetFullPath().Length);
            return rootDirectory + relative.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The entity's file within its folder's directory.
        /// </summary>
        public static string GetAbsolutePath<T>(MultiEntityTreeItem<T> item) where T : MultiEntity
        {
            return Path.Combine(GetAbsolutePath(item.ParentFolder), item.Entity.GetFileName());
        }
    }
}
