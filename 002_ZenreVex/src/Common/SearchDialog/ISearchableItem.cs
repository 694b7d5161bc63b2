namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// An item a search can find by its text; HitsSearchCriteria marks the current hits, and the
    /// priority orders them.
    /// </summary>
    public interface ISearchableItem
    {
        string SearchableText { get; }

        bool HitsSearchCriteria { get; set; }

        int SearchPriority { get; set; }
    }
}
