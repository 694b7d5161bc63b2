/*
 * Another Prism composite event type with the same TreeItemEventArgs payload and no members.
 */
namespace ZenreVex.Common
{
  using Microsoft.Practices.Prism.Events;

  public class TreeItemRemoved : CompositePresentationEvent<TreeItemEventArgs>
  {
  }
}
