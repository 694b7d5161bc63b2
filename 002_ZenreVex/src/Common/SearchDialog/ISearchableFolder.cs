using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A folder of searchable items; it is shown during a search only while something in it hits.
    /// </summary>
    public interface ISearchableFolder
    {
        bool HasSearchHitedItems { get; set; }

        IEnumerable<ISearchableFolder> GetChildSearhableFolders();

        IEnumerable<ISearchableItem> GetChildSearchableItems();
    }
}
