/*
 * Keeps several open trees of entities of type T showing the same content. Each tree registered
 * through Add is tracked until its Closed event fires. Entity deletions, clones and creations
 * published on the event aggregator are applied to every tracked tree. The observer callbacks
 * replay a move, or a folder creation, deletion or rename, made in one tree onto each other
 * tracked tree, finding the counterpart there by its full path from the root and, for entities, by
 * entity reference.
 */
namespace ZenreVex.Common
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using global::Common;

  public class TreesSyncManager<T> : ITreeObserver
    where T : MultiEntity
  {
    public List<MultiEntityRootFolder<T>> Trees = new List<MultiEntityRootFolder<T>>();

    /// <summary>
    /// Entities deleted, cloned or created anywhere in the program are shown in every tree.
    /// </summary>
    public TreesSyncManager()
    {
      Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Subscribe(OnEntityDeleted, true);
      Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Subscribe(OnEntityCloned, true);
      Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(OnEntityCreated, true);
    }

    public void Add(MultiEntityRootFolder<T> tree)
    {
      Trees.Add(tree);
      // Handling Closed drops the tree from the list, so later events no longer reach a closed
      // tree.
      tree.Closed += OnTreeClosed;
    }

    public void OnTreeClosed(MultiEntityRootFolder<T> tree)
    {
      Trees.Remove(tree);
    }

    private void OnEntityDeleted(T entity)
    {
      foreach (var tree in Trees)
      {
        // Matching is by entity reference, so every item showing that entity in any folder is
        // removed; ToList materializes the matches before removal alters the children.
        tree.GetAllChildren().OfType<MultiEntityTreeItem<T>>().Where(x => x.Entity == entity).ToList().ForEach(x => x.ParentFolder.RemoveItem(x, true));
      }
    }

    private void OnEntityCloned(MultiEntityClonedEventArgs<T> e)
    {
      foreach (var tree in Trees)
      {
        // The clone joins the folder holding the first item for the source entity; if the tree
        // shows no such item, it goes into the tree's root.
        var folder = tree.GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity == e.Source)?.ParentFolder ?? tree;

        folder.AddItem(new MultiEntityTreeItem<T>(e.Clon, folder, folder.UndoRedoManager), true);
      }
    }

    private void OnEntityCreated(T entity)
    {
      foreach (var tree in Trees)
      {
        // Outside a tree-driven creation the entity goes to the root; during one it goes to the
        // folder whose full path equals the creation target path, falling back to the root when
        // none matches.
        var folder = !MultiEntityRootFolder<T>.IsExecutingCreateEntity ? tree : tree.GetAllChildren().OfType<FolderTreeItem>().FirstOrDefault(x => x.GetFullPath() == MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath) ?? tree;
        folder.AddItem(new MultiEntityTreeItem<T>(entity, folder, folder.UndoRedoManager), false);
      }
    }

    public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
    {
      if (treeItem == null)
      {
        throw new ArgumentNullException(nameof(treeItem));
      }

      if (origin == null)
      {
        throw new ArgumentNullException(nameof(origin));
      }

      if (destination == null)
      {
        throw new ArgumentNullException(nameof(destination));
      }

      var rootFolder = TreeHelper.GetRootFolder(treeItem);
      var originPath = origin.GetFullPath();
      var destinationPath = destination.GetFullPath();

      // Only trees other than the moved item's own root are updated, since that tree already shows
      // the move.
      foreach (var tree in Trees.NotEqual(rootFolder))
      {
        var item = treeItem as MultiEntityTreeItem<T>;
        if (item != null)
        {
          // If the origin folder or an item for the same entity is missing in this tree,
          // treeItemCopy is null and nothing moves here.
          var treeItemCopy = tree.FindFolder(originPath)?.Children?.OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity == item.Entity);
          if (treeItemCopy != null)
          {
            if (treeItem.ParentFolder == null)
            {
              throw new ArgumentException("treeItem.ParentFolder");
            }

            // The copy is inserted at the index the item now has in its new parent, keeping
            // sibling order identical; a missing destination folder makes the ?. call do nothing.
            tree.FindFolder(destinationPath)?.MoveItem(treeItemCopy, false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
          }
        }

        var folder = treeItem as FolderTreeItem;
        if (folder != null)
        {
          if (treeItem.ParentFolder == null)
          {
            throw new ArgumentException("treeItem.ParentFolder");
          }

          // Folders carry no entity, so the copy is found purely by path: the origin path plus the
          // folder's name.
          tree.FindFolder(destinationPath)?.MoveItem(tree.FindFolder(originPath + "\\" + folder.FolderName), false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
        }
      }
    }

    public void OnFolderDeleted(FolderTreeItem folder)
    {
      var rootFolder = TreeHelper.GetRootFolder(folder);
      var path = folder.GetFullPath();

      foreach (var tree in Trees.NotEqual(rootFolder))
      {
        var folderCopy = tree.FindFolder(path);
        if (folderCopy == null)
        {
          continue;
        }

        // A matching copy without a parent folder is left in place.
        folderCopy.ParentFolder?.RemoveItem(folderCopy, true);
      }
    }

    public void OnFolderCreated(FolderTreeItem folder)
    {
      if (folder == null)
      {
        throw new ArgumentNullException(nameof(folder));
      }

      if (folder.ParentFolder == null)
      {
        // A root folder has no parent path to mirror under, so it cannot be replicated.
        throw new InvalidOperationException("Parent folder can't be null");
      }

      var rootFolder = TreeHelper.GetRootFolder(folder);
      var path = folder.ParentFolder.GetFullPath();

      foreach (var tree in Trees.NotEqual(rootFolder).NotNull())
      {
        var folderCopy = tree.FindFolder(path);
        if (folderCopy == null)
        {
          continue;
        }

        // The new copy takes the target tree's own undo manager and observer rather than those of
        // the source folder.
        folderCopy.AddItem(new FolderTreeItem(folder.FolderName, folderCopy, folderCopy.UndoRedoManager, folderCopy.Observer), true);
      }
    }

    public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
    {
      var rootFolder = TreeHelper.GetRootFolder(folder);
      // Requires a parent folder; a root folder has none to take a path from.
      var path = folder.ParentFolder.GetFullPath();

      foreach (var tree in Trees.NotEqual(rootFolder))
      {
        // The old name is compared case-insensitively; First throws InvalidOperationException when
        // no child folder in the target tree carries that name.
        tree.FindFolder(path).GetChildFolders().First(x => x.FolderName.Equals(previousFolderName, StringComparison.OrdinalIgnoreCase)).FolderName = folder.FolderName;
      }
    }
  }
}
