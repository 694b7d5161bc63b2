/*
 * A folder node in an observable tree. It holds child items and a link to its parent, and records
 * each structural change (rename, insert, remove, move) as its inverse on an UndoRedoManager.
 * Paste, move and receive group their pushes inside UndoTransaction blocks. Inner removes and
 * inserts pass toPushUndo=false where one outer operation already covers them. Recursive
 * depth-first walks over Children serve selection, search hits, sorted display, containment and
 * path lookup. The Observer is told about edit-mode renames, moves and deletions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
	public partial class FolderTreeItem : ObservableObject, ITreeItem, ISelectable, IHasParent, IExpandable, ISearchableItemsProvider, ISearchableFolder, IDataErrorInfo
	{
		#region Properties

		/// <summary>
		/// Target of every inverse operation pushed here. InsertItem and RemoveItem push only when
		/// this is non-null.
		/// </summary>
		[CompareIgnore]
		public readonly UndoRedoManager UndoRedoManager;

		public ObservableCollection<ITreeItem> Children { get; set; }
		public FolderTreeItem ParentFolder { get; set; }

		[CompareIgnore]
		public ITreeObserver Observer { get; set; }

		[CompareIgnore]
		public bool IsSelected
		{
			get { return m_bIsSelected; }
			set
			{
				m_bIsSelected = value;
				RaisePropertyChanged(nameof(IsSelected));
			}
		}

		public void Select(bool toSelect = true)
		{
			IsSelected = toSelect;
		}

		[CompareIgnore]
		public bool IsInEditMode
		{
			get { return m_bIsInEditMode; }
			set
			{
				m_bIsInEditMode = value;
				RaisePropertyChanged(nameof(IsInEditMode));
			}
		}

		/// <summary>
		/// Rejected names leave the value unchanged and raise no notification. A name is rejected
		/// when a sibling folder already uses it (compared case-insensitively) or when
		/// DirectoryHelper.VerifyFolderName refuses it.
		/// </summary>
		public string FolderName
		{
			get { return m_sFolderName; }
			set
			{
				if (IsWithSameNameExists(value)) return;
				if (!DirectoryHelper.VerifyFolderName(value)) return;

				var oldValue = m_sFolderName;
				// It counts as a rename only when the old and new names are both non-null and
				// differ, so the first assignment from null pushes no undo and notifies no
				// observer.
				bool rename = m_sFolderName != null && value != null && value != m_sFolderName;
				m_sFolderName = value;
				// The observer hears of the rename only while the folder is being edited, which
				// RenameExecute turns on.
				if (rename && IsInEditMode)
					Observer.OnFolderRenamed(this, oldValue);
				// The inverse sets the old name back through this same setter, so undoing "A"→"B"
				// pushes its own "B" entry in turn.
				if (rename && oldValue != null)
					UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => x.FolderName = oldValue), this, "Rename Folder");
				RaisePropertyChanged(nameof(FolderName));
			}
		}

		[CompareIgnore]
		public bool IsExpanded
		{
			get { return m_bExpanded; }
			set
			{
				m_bExpanded = value;
				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		/// <summary>
		/// Setting a value that is not a FolderTreeItem throws InvalidCastException; null clears
		/// ParentFolder.
		/// </summary>
		public object Parent
		{
			get { return ParentFolder; }
			set { ParentFolder = (FolderTreeItem)value; }
		}

		public bool HasSearchHitedItems
		{
			get { return m_bHasSearchHitedItems; }
			set
			{
				m_bHasSearchHitedItems = value;
				RaisePropertyChanged(nameof(HasSearchHitedItems));
			}
		}

		public ICommand PasteCommand { get; set; }
		public ICommand RenameCommand { get; set; }

		#endregion

		#region Methods
		
		/// <summary>
		/// Paste is gated by PasteCanExecute, while Rename can always run.
		/// </summary>
		private void InitCommands()
		{
			PasteCommand = new RelayCommand(PasteExecute, PasteCanExecute);
			RenameCommand = new RelayCommand(RenameExecute);
		}

		private void PasteExecute()
		{
			// One transaction groups all moves, so a single undo step reverses the whole paste;
			// the early return still disposes it.
			using (new UndoTransaction(UndoRedoManager, "FolderTreeItem.PasteExecute"))
			{
				var treeItems = Buffer.GetData<List<ITreeItem>>();
				if (treeItems == null || treeItems.Count == 0) return;
				MoveItems(treeItems);

				IsExpanded = true;
			}
		}

		private bool PasteCanExecute()
		{
			var treeItemsToPaste = Buffer.GetData<List<ITreeItem>>();

			if (treeItemsToPaste == null) return false;
			if (treeItemsToPaste.Count == 0) return false;
			// Items copied from a different tree (another root) can't be pasted here.
			if (TreeHelper.GetRootFolder(this) != TreeHelper.GetRootFolder(treeItemsToPaste.First())) return false;
			// Refuses pasting into the current parent, into itself, or a folder whose name already
			// exists here in any case, or a folder pasted into its own descendant.
			if (treeItemsToPaste.Any(
				ti => ti.ParentFolder == this ||
				      ti == this ||
				      (ti is FolderTreeItem && ((FolderTreeItem)ti).Contains(this)) ||
				      (ti is FolderTreeItem &&
				       GetChildFolders().Any(x => string.Equals(x.FolderName, ((FolderTreeItem)ti).FolderName, StringComparison.OrdinalIgnoreCase))))) return false;

			return true;
		}

		/// <summary>
		/// Moves items.
		/// </summary>
		public void MoveItems(List<ITreeItem> items, bool toPushUndo = true, bool toNotifyObserver = true)
		{
			if (items == null || items.Count == 0) return;
			using (new UndoTransaction(UndoRedoManager, "MoveItems"))
			{
				foreach (var item in items)
				{
					MoveItem(item, toPushUndo, toNotifyObserver);
				}
			}
		}

		/// <summary>
		/// Moves one item.
		/// </summary>
		public void MoveItem(ITreeItem item, bool toPushUndo = true, bool toNotifyObserver = true, int insertionIndex = 0)
		{
			// The origin index is captured before removal so the undo puts the item back at the
			// same position. For example, an item at index 2 of A moved into B gets an undo of
			// A.MoveItem(item, …, 2).
			var originFolder = item.ParentFolder;
			int insertionIndexBuf = originFolder.Children.IndexOf(item);
			if (toPushUndo)
				UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(a => originFolder.MoveItem(item, true, true, insertionIndexBuf)), this, "MoveBack to " + originFolder.FolderName);
			// Remove and insert push nothing because the single move entry above reverses both.
			item.ParentFolder.RemoveItem(item, false);
			// The default index is 0, so MoveItems inserts each item at the front, and a list [x,
			// y] ends up as [y, x, …].
			InsertItem(insertionIndex, item, false);

			if (toNotifyObserver)
				Observer.OnItemMoved(item, originFolder, this);
		}

		public virtual string GetPartialPath()
		{
			return FolderName;
		}

		public virtual string GetFullPath()
		{
			// A folder without parent gives "\" plus its name, because the null parent path joins
			// as an empty string; a RootFolder gives its directory, so root "C:\A" with child "B"
			// gives "C:\A\B".
			return ParentFolder?.GetFullPath() + "\\" + FolderName;
		}

		/// <summary>
		/// Lazy pre-order walk: each folder is yielded before its contents, at every depth.
		/// </summary>
		public IEnumerable<ITreeItem> GetAllChildren()
		{
			foreach (var treeItem in Children)
			{
				yield return treeItem;
				var item = treeItem as FolderTreeItem;
				if (item == null) continue;

				foreach (var it in item.GetAllChildren())
				{
					yield return it;
				}
			}
		}
		
		/// <summary>
		/// Returns TreeItem children and does not return self.
		/// </summary>
		public IEnumerable<ITreeItem> GetAllVisibileSelection()
		{
			// A collapsed folder yields nothing, not even its own selected children. A selected
			// collapsed child folder is still yielded by its parent's loop, but its contents are
			// not.
			if (!IsExpanded) yield break;

			foreach (var currTreeItem in Children.Where(x => x.IsSelected))
			{
				yield return currTreeItem;
			}

			foreach (var childFolder in Children.OfType<FolderTreeItem>())
			{
				foreach (var selectedItem in childFolder.GetAllVisibileSelection())
				{
					yield return selectedItem;
				}
			}
		}
		
		/// <summary>
		/// Returns TreeItem children and does not return self. Searches only founded items.
		/// </summary>
		public IEnumerable<ITreeItem> GetAllVisibleSelectionInSearchMode()
		{
			// The order is: selected direct children that hit the search, then selected child
			// folders containing hits, then the same walk inside each child folder that has hits.
			if (!HasSearchHitedItems) yield break;

			foreach (var currTreeItem in Children.OfType<ISearchableItem>()
				.Where(x => x.HitsSearchCriteria).Cast<ITreeItem>()
				.Where(x => x.IsSelected))
			{
				yield return currTreeItem;
			}

			foreach (var childFolder in GetChildFolders()
				.Where(x => x.IsSelected && x.HasSearchHitedItems))
			{
				yield return childFolder;
			}

			foreach (var childFolder in Children.OfType<FolderTreeItem>()
				.Where(x => x.HasSearchHitedItems))
			{
				foreach (var selectedItem in childFolder.GetAllVisibleSelectionInSearchMode())
				{
					yield return selectedItem;
				}
			}
		}

		/// <summary>
		/// Folders come first in comparer order, each followed by its own sorted visible subtree
		/// when expanded; non-folder items follow, also sorted. Sorting works on ToList copies, so
		/// Children keeps its order.
		/// </summary>
		public IEnumerable<ITreeItem> GetAllVisibleChildrenSorted()
		{
			var comparer = new TreeItemsSortComparer();
			var folders = Children.OfType<FolderTreeItem>().ToList();

			if (folders.Count > 0)
			{
				folders.Sort(comparer);

				foreach (FolderTreeItem folder in folders)
				{
					yield return folder;

					if (!folder.IsExpanded) continue;

					foreach (var child in folder.GetAllVisibleChildrenSorted())
						yield return child;
				}
			}

			List<ITreeItem> items = GetChildrenExceptFolders().ToList();
			if (items.Count <= 0) yield break;

			items.Sort(comparer);

			foreach (ITreeItem item in items)
				yield return item;
		}

		public IEnumerable<ITreeItem> GetChildrenExceptFolders()
		{
			return Children.Where(x => !(x is FolderTreeItem));
		}

		public void AddItem(ITreeItem item, bool toPushUndo = true)
		{
			InsertItem(Children.Count, item, toPushUndo);
		}

		/// <summary>
		/// The undo removes the item again and pushes its own re-insert entry. An index outside
		/// 0..Count makes Children.Insert throw.
		/// </summary>
		public void InsertItem(int index, ITreeItem item, bool toPushUndo = true)
		{
			if (UndoRedoManager != null && toPushUndo)
				UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => RemoveItem(item, true)), this, "FolderTreeItem.RemoveItem");

			item.ParentFolder = this;
			Children.Insert(index, item);
		}

		/// <summary>
		/// Removes item only if item is in Children.
		/// </summary>
		public void RemoveItemIfExists(ITreeItem item, bool toPushUndo)
		{
			if (Children.Contains(item))
				RemoveItem(item, toPushUndo);
		}

		public bool RemoveItem(ITreeItem item, bool toPushUndo = true)
		{
			// The index is captured so the undo re-inserts at the same place; an absent item
			// returns false and pushes nothing.
			int index = Children.IndexOf(item);
			if (index < 0) return false;

			if (UndoRedoManager != null && toPushUndo)
				UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => InsertItem(index, item, true)), this, "FolderTreeItem.AddItem");

			Children.Remove(item);

			return true;
		}

		public void UnselectAll()
		{
			// Only descendants are unselected; this folder's own selection is left as is.
			GetAllChildren().ForEach(x => x.Select(false));
		}

		public IEnumerable<ITreeItem> GetAllSelectedChildren()
		{
			return GetAllChildren().Where(x => x.IsSelected);
		}

		/// <summary>
		/// Checks if item contains in  this folder.
		/// </summary>
		/// <param name="toIncludeSubFolders">Also checks child folders.</param>
		public bool Contains(ITreeItem item, bool toIncludeSubFolders = true)
		{
			return Contains(x => x == item, toIncludeSubFolders);
		}

		/// <summary>
		/// Checks if any item in this folder satisfy predicate condition.
		/// </summary>
		/// <param name="predicate">Predicate condition.</param>
		/// <param name="toIncludeSubFolders">Also checks child folders.</param>
		public bool Contains(Func<ITreeItem, bool> predicate, bool toIncludeSubFolders = true)
		{
			// Direct children are tested first; the recursive call always searches the full depth
			// of each subfolder.
			return Children.Any(predicate) || (toIncludeSubFolders && GetChildFolders().Any(x => x.Contains(predicate)));
		}

		public ITreeItem GetTreeItem(Func<ITreeItem, bool> predicate)
		{
			return GetAllChildren().FirstOrDefault(predicate);
		}

		public IEnumerable<FolderTreeItem> GetChildFolders()
		{
			return Children.OfType<FolderTreeItem>();
		}

		/// <summary>
		/// Checks if this folder can receive this item.
		/// </summary>
		public bool CanReceive(ITreeItem item)
		{
			// An item is refused when it is this folder or already a direct child. A folder is
			// also refused when a child folder here has the same name, compared
			// case-insensitively.
			if (item == this || Contains(item, false)) return false;

			var folder = item as FolderTreeItem;
			return folder != null
				? GetChildFolders().All(x => !string.Equals(x.FolderName, folder.FolderName, StringComparison.OrdinalIgnoreCase))
				: !Contains(item, false);
		}

		/// <summary>
		/// Recieves item. Makes undo automatically.
		/// </summary>
		public void Receive(ITreeItem item)
		{
			// Unlike MoveItem, the item is appended at the end, both steps push undo entries, and
			// no observer is notified.
			using (new UndoTransaction(UndoRedoManager, "ReceiveItem"))
			{
				item.ParentFolder.RemoveItem(item);
				AddItem(item);
			}
		}

		/// <summary>
		/// Checks if this folder can receive these items.
		/// </summary>
		public bool CanReceive(List<ITreeItem> items)
		{
			// An empty list returns false through CanMoveItems.
			return items.All(CanReceive) && CanMoveItems(items);
		}

		/// <summary>
		/// Recieves list of items. Makes undo automatically.
		/// </summary>
		public void Receive(List<ITreeItem> items)
		{
			using (new UndoTransaction(UndoRedoManager, "ReceiveTreeItems"))
			{
				items.ForEach(Receive);
			}
		}

		/// <summary>
		/// Checks if any folder in the items contans another folder of this collection.
		/// </summary>
		public static bool CanMoveItems(List<ITreeItem> items)
		{
			if (items.Count == 0) return false;
			foreach (var item in items.OfType<FolderTreeItem>())
			{
				// A listed folder that holds another listed item at any depth fails the check. For
				// example, folder F and a file inside F are selected together.
				if (items.NotEqual(item).Any(it => item.Contains(it))) return false;
			}
			return true;
		}

		public IEnumerable<ISearchableItem> GetSearchableItems()
		{
			return GetAllChildren().OfType<ISearchableItem>();
		}

		public IEnumerable<ISearchableFolder> GetChildSearhableFolders()
		{
			return Children.OfType<ISearchableFolder>();
		}

		public IEnumerable<ISearchableItem> GetChildSearchableItems()
		{
			return Children.OfType<ISearchableItem>();
		}

		/// <returns>True if another folder with this name exists in the parent folder.</returns>
		private bool IsWithSameNameExists(string value)
		{
			// Self is excluded by reference, and a folder without a parent always returns false.
			return ParentFolder != null && ParentFolder.GetChildFolders().Any(x => !ReferenceEquals(x, this) && string.Equals(x.FolderName, value, StringComparison.OrdinalIgnoreCase));
		}

		[CompareIgnore]
		public string this[string columnName]
		{
			get
			{
				// Only FolderName is validated; null means the column has no error.
				if ((columnName == nameof(FolderName)) &&
					ParentFolder != null &&
					IsWithSameNameExists(FolderName))
					return Properties.Common.FolderWithSameNameExists;

				return null;
			}
		}

		public string Error => string.Empty;

		public virtual object GetDragData()
		{
			// Gathers the visible selection from the whole tree's root, not only from this folder.
			return TreeHelper.GetRootFolder(this).GetAllVisibileSelection().ToList();
		}
		
		public override string ToString()
		{
			return GetFullPath();
		}

		/// <summary>
		/// Searches for a child with the folderFullPath.
		/// </summary>
		/// <returns>null if nothing has found.</returns>
		public FolderTreeItem FindFolder(string folderFullPath)
		{
			// The comparison is exact and case-sensitive; the walk is depth-first and returns the
			// first match.
			if (GetFullPath() == folderFullPath)
			{
				return this;
			}

			foreach (var child in GetChildFolders())
			{
				var childResult = child.FindFolder(folderFullPath);
				if (childResult != null)
				{
					return childResult;
				}
			}

			return null;
		}

		#endregion

		public void OnDeleted()
		{
			// Children is copied first so handlers can change the collection; children are
			// notified before this folder.
			Children.ToList().ForEach(x => x.OnDeleted());
			Observer.OnFolderDeleted(this);
		}

		public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
		{
			// Deep copy: the clone gets the given manager and observer, and the new subtree pushes
			// no undo entries.
			var undoRedoManager1 = undoRedoManager;
			var observer1 = observer;

			if (parentFolder == null)
				throw new ArgumentNullException(nameof(parentFolder));

			var clonedFolder = new FolderTreeItem(FolderName, parentFolder, undoRedoManager1, observer1);
			// AddItem sets each cloned child's parent to the cloned folder.
			Children.ForEach(x => clonedFolder.AddItem(x.Clone(undoRedoManager1, clonedFolder, observer1), false));

			return clonedFolder;
		}

		private void RenameExecute()
		{
			// While this stays true, FolderName changes are reported to the observer as renames.
			IsInEditMode = true;
		}
	}
}
