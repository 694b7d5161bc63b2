/*
 * Lets objects report filter ids: the ones they display, and the ones to import, with
 * includeAssignedPopups defaulting to true.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }

    public interface IHasFiltersToImport
    {
        IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true);
    }
}
