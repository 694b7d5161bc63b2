/*
 * Keeps a folder tree of the entities of one type. On construction it mirrors each subdirectory of
 * the root directory as a folder, then places each repository entity under the folder of its
 * PathDirectory. Selecting an entity item updates SelectedEntity, and saved-entity events refresh
 * item names. Creation asks the factory for a uniquely named object, then finds its tree item by
 * Id, moves it into the target folder and selects it. SaveIntoFiles recreates the directories on
 * disk from the tree and saves the entities into them.
 */
using System;
using Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class MultiEntityRootFolder<T>: RootFolder
        where T:MultiEntity
    {
        public event Action<MultiEntityRootFolder<T>> Closed;

        public event Action<MultiEntityTreeItem<T>> EntityCreated;
        public event Action<MultiEntityTreeItem<T>> EntityCloned;
        public event Action<T> SelectedEntityChanged;

        [CompareIgnore]
        public ITreeObserver Observer { get; set; }

        /// <summary>
        /// The tree of the entities of T kept under rootDirectory: one folder per subdirectory and
        /// one item per entity of the repository, in the folder of its file.
        /// </summary>
        public MultiEntityRootFolder(string folderName, string rootDirectory, UndoRedoManager undoRedoManager, ITreeObserver observer)
            : base(folderName, rootDirectory, undoRedoManager, observer)
        {
            Observer = observer;
            InitCreateSubRangeListCommand();
            SelectedItemChanged += OnSelectedItemChanged;
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Subscribe(UpdateTreeItemName, true);
            Load();
            // The tree is registered with the sync manager only when one is available.
            Workflow.Get<TreesSyncManager<T>>()?.Add(this);
        }

        private void Load()
        {
            if (RootDirectory != null && Directory.Exists(RootDirectory))
            {
                // Sorting puts each parent path before its children, so folders are created
                // top-down. Empty directories also become folders.
                foreach (var dir in Directory.GetDirectories(RootDirectory, "*", SearchOption.AllDirectories).OrderBy(x => x))
                    GetOrCreateFolder(dir);
            }

            // With no repository, the loop runs over an empty list and only the folders remain.
            foreach (var entity in Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>())
            {
                var folder = GetOrCreateFolder(entity.PathDirectory);
                folder.AddItem(new MultiEntityTreeItem<T>(entity, folder, UndoRedoManager), false);
            }
        }

        /// <summary>
        /// The folder standing for the directory, made with the folders above it when missing; the
        /// root for a directory outside the tree.
        /// </summary>
        private FolderTreeItem GetOrCreateFolder(string directory)
        {
            // A null or empty path, a missing root, or a path whose start does not match the root
            // (ignoring case) all resolve to the root itself.
            if (string.IsNullOrEmpty(directory) || RootDirectory == null ||
                !directory.StartsWith(RootDirectory, StringComparison.OrdinalIgnoreCase))
                return this;

            FolderTreeItem folder = this;
            // Example: root C:\Data and directory C:\Data\A\B give relative \A\B. Empty entries
            // are dropped, so the names are A then B, and each one is found or created under the
            // previous folder.
            var relative = directory.Substring(RootDirectory.Length);
            foreach (var name in relative.Split(new[] { Path.DirectorySeparatorChar, '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names are matched ignoring case, so a path part "a" reuses an existing folder
                // "A".
                var child = folder.GetChildFolders().FirstOrDefault(x => string.Equals(x.FolderName, name, StringComparison.OrdinalIgnoreCase));
                if (child == null)
                {
                    child = new FolderTreeItem(name, folder, UndoRedoManager, Observer);
                    folder.AddItem(child, false);
                }
                folder = child;
            }
            return folder;
        }

        /// <summary>
        /// Открывать для созданного элемента редактор в отдельном окне
        /// </summary>
        public bool EditEntityInSeparateEditor;

        [CompareIgnore]
        public T SelectedEntity
        {
            get { return _selectedEntity; }
            set
            {

                // Because T is a type parameter, this is a reference comparison. Assigning the
                // same instance again raises no event.
                bool raiseEvent = _selectedEntity != value;

                _selectedEntity = value;

                if (raiseEvent)
                {
                    SelectedEntityChanged(value);
                }
            }
        }

        /// <summary>
        /// A static field in a generic class, so it is shared by every tree of the same T rather
        /// than held per instance.
        /// </summary>
        public static bool IsExecutingCreateEntity = false;

        public RelayCommand<FolderTreeItem> CreateEntityCommand { get; set; }

        private void InitCreateSubRangeListCommand()
        {
            CreateEntityCommand = new RelayCommand<FolderTreeItem>(CreateEntityCommandExecute);
        }
        
        public static string CreatingEntityTargetFolderPath;

        private void CreateEntityCommandExecute(FolderTreeItem menu)
        {
            IsExecutingCreateEntity = true;
            ClearSelection();

            // The target falls back from the passed folder to the selected folder, then to the
            // root.
            menu = menu ?? SelectedFolder;
            menu = menu ?? this;

            // Stored in a static field before the factory runs, so the target path can be read
            // while CreateObject executes.
            CreatingEntityTargetFolderPath = menu.GetFullPath();

            var newItem = Workflow.Get<Factory<T>>().CreateObject(MultiEntityHelper.CreateNewUniqueName<T>());

            if (newItem != null)
            {
                var newTreeItem = GetTreeItem(newItem);

                Select(newTreeItem);

                // No move is made when the target is the root.
                if (menu != this)
                {
                    menu.MoveItem(newTreeItem, true, true);
                }

                SelectedItem = newTreeItem;

                if (EditEntityInSeparateEditor)
                {
                    Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(newItem);
                }

                EntityCreated?.Invoke(newTreeItem);
            }

            IsExecutingCreateEntity = false;
        }

        public static bool IsDeleteSelectionExecuting;

        public override void DeleteSelectionExecute()
        {
            // Brackets the base deletion so other code can tell a deletion is in progress. Like
            // the creation flag, it is shared per T.
            IsDeleteSelectionExecuting = true;
            base.DeleteSelectionExecute();
            IsDeleteSelectionExecuting = false;
        }

        public void SaveIntoFiles()
        {
            // The root directory is wiped and rebuilt from the tree. CreateDirectory makes any
            // missing parents, so the order of GetAllChildren does not matter.
            DirectoryHelper.DeleteIfExists(this.GetAbsolutePath());
            Directory.CreateDirectory(this.GetAbsolutePath());

            foreach (var item in GetAllChildren().OfType<FolderTreeItem>())
            {
                Directory.CreateDirectory(item.GetAbsolutePath());
            }

            foreach(var item in GetAllChildren().OfType<MultiEntityTreeItem<Filter>>())
            {
                // Each entity's PathDirectory is set to its current folder before saving, so a
                // move made in the tree becomes its location on disk.
                item.Entity.PathDirectory = item.ParentFolder.GetAbsolutePath();

                item.Entity.SaveEntity();
            }
        }

        public void OnMultiEntityItemCloned(MultiEntityTreeItem<T> clonItem)
        {
            EntityCloned?.Invoke(clonItem);
        }

        public MultiEntityTreeItem<T> GetTreeItem(T entity)
        {
            // Items are matched by Id, not by reference. Returns null when no item holds that Id.
            return GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity.Id == entity.Id);
        }

        public override void OnParentWindowClosing()
        {
            Closed?.Invoke(this);
        }

        private void OnSelectedItemChanged(object item)
        {
            // Selecting a folder leaves SelectedEntity unchanged.
            if (item is MultiEntityTreeItem<T>)
            {
                SelectedEntity = item.Cast<MultiEntityTreeItem<T>>().Entity;
            }
        }

        private void UpdateTreeItemName(T x)
        {
            var treeItem = GetTreeItem(x);

            if (treeItem != null)
            {
                treeItem.Name = x.Name;
            }
        }

        private HashSet<int> _todoEntities;

        private T _selectedEntity;
    }
}
