/*
 * Prism composite event type carrying a TreeItemEventArgs payload, with no members of its own.
 */
namespace ZenreVex.Common
{
  using Microsoft.Practices.Prism.Events;

  public class TreeItemInserted : CompositePresentationEvent<TreeItemEventArgs>
  { 
  }
}
