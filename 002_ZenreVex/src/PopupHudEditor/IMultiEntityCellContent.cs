namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content that shows one multi-entity (filter, badge, expression stat) by its id and
    /// name.
    /// </summary>
    public interface IMultiEntityCellContent
    {
        int EntityId { get; set; }
        string Name { get; set; }
    }
}
