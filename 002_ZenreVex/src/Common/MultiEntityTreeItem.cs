using System.Linq;
using global::Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// An entity shown in a folder tree. Several trees can show the same entity, each with its own
    /// item.
    /// </summary>
    public class MultiEntityTreeItem<T> : ObservableObject, ITreeItem, ISearchableItem, IHasParent
        where T : MultiEntity
    {
        private string name;
        private bool isSelected;
        private bool hitsSearchCriteria;

        /// <summary>
        /// The item keeps no undo history of its own; moves and removals are recorded by its
        /// folders.
        /// </summary>
        public MultiEntityTreeItem(T entity, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager)
        {
            Entity = entity;
            ParentFolder = parentFolder;
            name = entity.Name;
        }

        public T Entity { get; }

        public FolderTreeItem ParentFolder { get; set; }

        public object Parent
        {
            get { return ParentFolder; }
            set { ParentFolder = (FolderTreeItem)value; }
        }

        /// <summary>
        /// The shown name; follows the entity's name when the entity is renamed.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(SearchableText));
            }
        }

        [CompareIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }

        public void Select(bool toSelect = true)
        {
            IsSelected = toSelect;
        }

        /// <summary>
        /// The entity is deleted with its item: it leaves its repository and its file goes to the
        /// bin, and every tree drops it.
        /// </summary>
        public void OnDeleted()
        {
            var repository = Workflow.Get<Repository<T>>();
            if (repository != null && repository.Contains(Entity))
                repository.RemoveAndDeleteObject(Entity);
        }

        public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
        {
            return new MultiEntityTreeItem<T>(Entity, parentFolder, undoRedoManager);
        }

        /// <summary>
        /// The drag payload is the whole visible selection of the tree.
        /// </summary>
        public object GetDragData()
        {
            return TreeHelper.GetRootFolder(this)?.GetAllVisibileSelection().ToList();
        }

        public string SearchableText => Name;

        public bool HitsSearchCriteria
        {
            get { return hitsSearchCriteria; }
            set
            {
                if (hitsSearchCriteria == value)
                    return;
                hitsSearchCriteria = value;
                RaisePropertyChanged();
            }
        }

        public int SearchPriority { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
