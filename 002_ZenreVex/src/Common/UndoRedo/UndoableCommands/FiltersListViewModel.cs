using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Common.UndoRedo.UndoableCommands
{
    /// <summary>
    /// A list of filters shown by their tree view models (display options: filters to hit and
    /// filters to exclude).
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
    {
        public FiltersListViewModel(List<Filter> model) : base(model, null, x => new MultiEntityViewModel<Filter>(x))
        {
        }
    }
}
