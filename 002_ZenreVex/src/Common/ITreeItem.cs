using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A node of a folder tree: a folder or an entity.
    /// </summary>
    public interface ITreeItem : ISelectable
    {
        FolderTreeItem ParentFolder { get; set; }

        void Select(bool toSelect = true);

        /// <summary>
        /// Called after the item was taken out of the tree for good.
        /// </summary>
        void OnDeleted();

        /// <summary>
        /// A copy of the node (and its children) for another tree.
        /// </summary>
        ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer);

        object GetDragData();
    }
}
