/*
 * Prism events that carry an action row view model when it is selected or unselected, or an
 * action-in-filter view model when selected.
 */
namespace ZenreVex.FilterEditor
{
  public class ActionRowSelected : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ActionRowViewModel>
  {
  }
  public class ActionRowUnselected : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ActionRowViewModel>
  {
  }
  public class ActionInFilterSelected : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ActionInFilterViewModel>
  {
  }
}
