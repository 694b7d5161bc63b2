namespace ZenreVex.Common
{
    /// <summary>
    /// An element that can be expanded to show its children (a tree folder).
    /// </summary>
    public interface IExpandable
    {
        bool IsExpanded { get; set; }
    }
}
