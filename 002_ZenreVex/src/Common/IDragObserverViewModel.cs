using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of an element that is moved or resized by dragging its thumbs. The thumb's
    /// alignment tells which edge or corner is dragged (centre on both axes moves the element).
    /// </summary>
    public interface IDragObserverViewModel
    {
        /// <summary>
        /// The drag started; the element's rendered size is given for items that size themselves.
        /// </summary>
        void OnDragStarted(double actualWidth, double actualHeight);

        void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment,
            VerticalAlignment thumbVerticalAlignment);

        void OnDragCompleted();
    }
}
