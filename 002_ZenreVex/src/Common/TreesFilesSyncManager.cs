/*
 * Mirrors tree edits for entities of type T onto the file system. As a tree observer it moves
 * entity files and directories on disk when items are moved or folders renamed, creates or deletes
 * directories for folders, and keeps each affected entity's PathDirectory in step. Old paths are
 * rebuilt from the origin folder or the previous name, and new paths from the item's current
 * position, so each handler expects the tree to have changed already. It also listens for the
 * aggregator's created event and, during a tree-driven creation, relocates the new file from the
 * type's default directory into the target folder.
 */
namespace ZenreVex.Common
{
  using System.IO;
  using System.Linq;
  using global::Common;

  public class TreesFilesSyncManager<T> : ITreeObserver
    where T : MultiEntity
  {
    public string RootDirectory;

    /// <summary>
    /// An entity created by a tree's create command is moved into the folder it was created in.
    /// </summary>
    public TreesFilesSyncManager()
    {
      Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(OnEntityCreated, true);
    }

    public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
    {
      var entity = treeItem as MultiEntityTreeItem<T>;
      if (entity != null)
      {
        entity.Entity.PathDirectory = TreeHelper.GetAbsolutePath(destination);

        // The item already sits under the destination, so the old file path is rebuilt from the
        // origin folder plus the entity's file name.
        var originFilePath = TreeHelper.GetAbsolutePath(origin) + "\\" + entity.Entity.GetFileName();
        var destinationFilePath = TreeHelper.GetAbsolutePath(entity);

        // Skipped when the source file is gone or a same-named file already exists at the
        // destination, since File.Move throws in both cases and never overwrites.
        if (File.Exists(originFilePath) && !File.Exists(destinationFilePath))
        {
          File.Move(originFilePath, destinationFilePath);
        }
      }

      var folderTreeItem = treeItem as FolderTreeItem;
      if (folderTreeItem != null)
      {
        OnFolderMoved(folderTreeItem, origin, destination);
      }
    }

    public void OnFolderMoved(FolderTreeItem folder, FolderTreeItem origin, FolderTreeItem destination)
    {
      // Moves the whole directory, then rewrites PathDirectory for every entity item at any depth
      // beneath it, because all of their absolute directories changed with the move.
      Directory.Move(TreeHelper.GetAbsolutePath(origin) + "\\" + folder.FolderName, TreeHelper.GetAbsolutePath(folder));
      folder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => x.Entity.PathDirectory = TreeHelper.GetAbsolutePath(x.ParentFolder));
    }

    public void OnFolderDeleted(FolderTreeItem folder)
    {
      DirectoryHelper.DeleteIfExists(TreeHelper.GetAbsolutePath(folder));
    }

    public void OnFolderCreated(FolderTreeItem folder)
    {
      DirectoryHelper.CreateIfNotExists(TreeHelper.GetAbsolutePath(folder));
    }

    public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
    {
      // A root folder has no parent, so the prefix is null and the concatenation yields a path
      // starting with the separator, e.g. "\\Old".
      var parentPath = folder.ParentFolder == null ? null : TreeHelper.GetAbsolutePath(folder.ParentFolder);
      Directory.Move(parentPath + "\\" + previousFolderName, TreeHelper.GetAbsolutePath(folder));
    }

    private void OnEntityCreated(T entity)
    {
      // Only creations started by a tree's create command are relocated; any other new entity's
      // file stays where it was.
      if (MultiEntityRootFolder<T>.IsExecutingCreateEntity)
      {
        // The target directory is created first so the move below has somewhere to go.
        DirectoryHelper.CreateIfNotExists(MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath);

        // If no file exists in T's default directory, nothing moves and PathDirectory keeps its
        // value.
        if (File.Exists(ZenreVex.Model.PathsProvider.GetAbsoluteDir<T>() + "\\" + entity.GetFileName()))
        {
          File.Move(ZenreVex.Model.PathsProvider.GetAbsoluteDir<T>() + "\\" + entity.GetFileName(), MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath + "\\" + entity.GetFileName());
          entity.PathDirectory = MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath;
        }
      }
    }
  }
}
