namespace Common
{
    /// <summary>
    /// A type that can give a fresh instance holding its default values.
    /// </summary>
    public interface IHasDefault<out T>
    {
        T Default();
    }
}
