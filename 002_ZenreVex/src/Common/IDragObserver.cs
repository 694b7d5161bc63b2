namespace ZenreVex.Common
{
    /// <summary>
    /// Follows one drag of an item from start to end (for example to move the items that stick to
    /// the dragged one).
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();

        /// <summary>
        /// Called after each move of the dragged item.
        /// </summary>
        void OnDragDelta();

        void OnDragCompleted();
    }
}
