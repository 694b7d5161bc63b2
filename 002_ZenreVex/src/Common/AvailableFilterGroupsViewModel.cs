using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Every saved filter group, to be picked into a SelectedFilterGroupsViewModel.
    /// </summary>
    public class AvailableFilterGroupsViewModel : ListViewModel<FilterGroup, FilterGroupViewModel>
    {
        public AvailableFilterGroupsViewModel(List<FilterGroup> model) : base(model, null, x => new FilterGroupViewModel(x))
        {
        }
    }
}
