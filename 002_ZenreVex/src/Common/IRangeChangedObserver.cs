namespace ZenreVex.Common
{
    /// <summary>
    /// Told by a RangeViewModel each time the user changes the range (null when it is cleared).
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Range range);
    }
}
