namespace ZenreVex.Common
{
    /// <summary>
    /// View model that is told the rendered size of its element (see ActualSizeHelper).
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
