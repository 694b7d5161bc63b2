namespace ZenreVex.Common
{
    /// <summary>
    /// View model whose element can be dragged; the drag carries the object it gives.
    /// </summary>
    public interface IDragSource
    {
        /// <summary>
        /// The object to drag, asked for when the drag starts.
        /// </summary>
        object GetDragData();
    }
}
