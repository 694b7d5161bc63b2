namespace ZenreVex
{
    /// <summary>
    /// Gives the identifier of this machine that goes into the header of every packet.
    /// </summary>
    public interface IFingerPrintProvider
    {
        string GetFingerPrint();
    }
}
