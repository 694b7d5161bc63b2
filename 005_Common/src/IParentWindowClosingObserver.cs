namespace Common
{
    /// <summary>
    /// A window's view model that is told when its window is about to close.
    /// </summary>
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }
}
