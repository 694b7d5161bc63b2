namespace Common
{
    /// <summary>
    /// A view model told of each vertical scroll of its list: the extent height, the offset of the
    /// visible part and the viewport height (e.g. to load more items near the bottom).
    /// </summary>
    public interface IVerticalScrollingObserver
    {
        void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight);
    }
}
