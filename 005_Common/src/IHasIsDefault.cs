namespace Common
{
    /// <summary>
    /// An object that can tell whether it still holds only default values (and so need not be
    /// shown or stored).
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
