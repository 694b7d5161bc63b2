namespace ZenreVex.Common
{
    /// <summary>
    /// View model that accepts dragged objects of type T. A class may receive several types by
    /// implementing the interface once per type.
    /// </summary>
    public interface IDropReceiver<in T>
    {
        /// <summary>
        /// Called while the object is dragged over the receiver; true when it may be dropped here.
        /// </summary>
        bool OnDragOver(T obj);

        /// <summary>
        /// Called when the object is dropped on the receiver.
        /// </summary>
        void Receive(T obj);
    }
}
