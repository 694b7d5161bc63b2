/*
 * Compares tree items by name, ignoring case and culture: a folder by its FolderName and any other
 * item by its ToString.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Orders tree items by their shown name, ignoring case.
    /// </summary>
    public class TreeItemsSortComparer : IComparer<ITreeItem>
    {
        public int Compare(ITreeItem x, ITreeItem y)
        {
            // A null item gives a null name, which string.Compare puts before every non-null name,
            // and two nulls compare equal.
            return string.Compare(GetName(x), GetName(y), StringComparison.OrdinalIgnoreCase);
        }

        private static string GetName(ITreeItem item)
        {
            switch (item)
            {
                case FolderTreeItem folder:
                    return folder.FolderName;
                case null:
                    return null;
                default:
                    return item.ToString();
            }
        }
    }
}
