using System;
using System.Linq;
using System.Windows.Input;
using global::Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// The top folder of a tree, standing for a directory on disk (RootDirectory). It keeps the
    /// selection: the selected item and the folder new items go to.
    /// </summary>
    public class RootFolder : FolderTreeItem
    {
        private ITreeItem selectedItem;

        public event Action<object> SelectedItemChanged;

        public RootFolder(string folderName, string rootDirectory, UndoRedoManager undoRedoManager, ITreeObserver observer)
            : base(folderName, null, undoRedoManager, observer)
        {
            RootDirectory = rootDirectory;
            DeleteSelectionCommand = new RelayCommand(DeleteSelectionExecute);
        }

        /// <summary>
        /// The directory the tree stands for.
        /// </summary>
        public string RootDirectory { get; set; }

        /// <summary>
        /// The root's path is its directory, so the paths of its folders are theirs on disk.
        /// </summary>
        public override string GetFullPath()
        {
            return RootDirectory ?? base.GetFullPath();
        }

        public ICommand DeleteSelectionCommand { get; set; }

        [CompareIgnore]
        public ITreeItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (ReferenceEquals(selectedItem, value))
                    return;
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                RaisePropertyChanged(nameof(SelectedFolder));
                SelectedItemChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// The selected folder, or the folder of the selected item; null without a selection.
        /// </summary>
        public FolderTreeItem SelectedFolder => SelectedItem as FolderTreeItem ?? SelectedItem?.ParentFolder;

        public void ClearSelection()
        {
            UnselectAll();
            Select(false);
            SelectedItem = null;
        }

        /// <summary>
        /// Makes the item the only selected one and opens the folders above it.
        /// </summary>
        public void Select(ITreeItem item)
        {
            ClearSelection();
            if (item == null)
                return;

            item.Select();
            for (var folder = item.ParentFolder; folder != null; folder = folder.ParentFolder)
                folder.IsExpanded = true;
            SelectedItem = item;
        }

        /// <summary>
        /// Takes every selected item out of the tree, as one undo step, and tells each it is deleted.
        /// </summary>
        public virtual void DeleteSelectionExecute()
        {
            var selection = GetAllSelectedChildren().ToList();
            // An item inside a selected folder goes with its folder.
            selection = selection.Where(x => !selection.OfType<FolderTreeItem>().Any(f => f != x && f.Contains(x))).ToList();
            if (selection.Count == 0)
                return;

            using (new UndoTransaction(UndoRedoManager, nameof(DeleteSelectionExecute)))
            {
                foreach (var item in selection)
                {
                    item.ParentFolder?.RemoveItem(item);
                    item.OnDeleted();
                }
            }

            SelectedItem = null;
        }

        /// <summary>
        /// Called when the window showing the tree is closing.
        /// </summary>
        public virtual void OnParentWindowClosing()
        {
        }
    }
}
