namespace ZenreVex.Common
{
    /// <summary>
    /// The entity that was cloned and its clone.
    /// </summary>
    public class MultiEntityClonedEventArgs<T> where T : MultiEntity
    {
        public T Source;
        public T Clon;

        public MultiEntityClonedEventArgs(T source, T clon)
        {
            Source = source;
            Clon = clon;
        }
    }
}
