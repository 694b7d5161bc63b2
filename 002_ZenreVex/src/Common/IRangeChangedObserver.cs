namespace ZenreVex.Common
{
    /// <summary>
    /// Told by a RangeViewModel each time one of its ends changes, with the range as it is now.
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Range range);
    }
}
