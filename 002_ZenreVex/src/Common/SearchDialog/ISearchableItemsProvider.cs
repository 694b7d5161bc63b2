using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Gives every searchable item below it, at any depth.
    /// </summary>
    public interface ISearchableItemsProvider
    {
        IEnumerable<ISearchableItem> GetSearchableItems();
    }
}
