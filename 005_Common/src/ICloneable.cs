namespace Common
{
    /// <summary>
    /// Typed copy: Clone returns an independent object of the same type.
    /// </summary>
    public interface ICloneable<out T>
    {
        T Clone();
    }
}
