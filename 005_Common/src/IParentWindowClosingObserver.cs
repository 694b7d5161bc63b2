namespace Common
{
    /// <summary>
    /// A view model told that the window holding it is about to close (to save or drop its
    /// changes).
    /// </summary>
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }
}
