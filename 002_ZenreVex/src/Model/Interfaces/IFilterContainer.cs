namespace ZenreVex.Model
{
    /// <summary>
    /// Something that shows the statistic of one filter (a diagram, a hands counter ...).
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
