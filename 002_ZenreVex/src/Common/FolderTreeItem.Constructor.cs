using System.Collections.ObjectModel;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    public partial class FolderTreeItem
    {
        private bool m_bIsSelected;
        private bool m_bIsInEditMode;
        private bool m_bExpanded;
        private bool m_bHasSearchHitedItems;
        private string m_sFolderName;

        /// <summary>
        /// An empty folder. The name is taken as given; the checks of the FolderName setter apply
        /// to renames only.
        /// </summary>
        public FolderTreeItem(string folderName, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager, ITreeObserver observer)
        {
            m_sFolderName = folderName;
            ParentFolder = parentFolder;
            UndoRedoManager = undoRedoManager;
            Observer = observer;
            Children = new ObservableCollection<ITreeItem>();
            InitCommands();
        }

        /// <summary>
        /// The folder's directory on disk.
        /// </summary>
        public string GetAbsolutePath()
        {
            return TreeHelper.GetAbsolutePath(this);
        }
    }
}
