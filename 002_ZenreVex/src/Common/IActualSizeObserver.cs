namespace ZenreVex.Common
{
    /// <summary>
    /// Receives an element's actual size each time it changes (see ActualSizeHelper).
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
