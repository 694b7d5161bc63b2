/*
 * Event payload holding a root folder, a tree item and an integer item index.
 */
namespace ZenreVex.Common
{
  public class TreeItemEventArgs
  {
    public RootFolder RootFolder;
    public ITreeItem Item;
    public int ItemIndex;
  }
}
