/*
 * Keeps a static list of filter view models in the order they were selected in the items pool. The
 * static constructor subscribes once, on first use of the class; each selection removes the
 * filter's existing entry and appends it, so the latest is last.
 */
namespace ZenreVex.FilterEditor
{
    using System;
    using System.Collections.Generic;

    using global::Common;

    using ZenreVex.Common;
    using ZenreVex.Model;

    public class ViewedFiltersProvider
    {
        public static List<FilterViewModel> ViewedFilters;

        static ViewedFiltersProvider()
        {
            ViewedFilters = new List<FilterViewModel>();
            Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Subscribe(filterVm =>
                {
                    ViewedFilters.RemoveIfExists(filterVm);
                    ViewedFilters.Add(filterVm);
                });
        }
    }
}
