namespace ZenreVex
{
    /// <summary>
    /// Gives the identifier of this machine that goes with every packet and telemetry item.
    /// </summary>
    public interface IFingerPrintProvider
    {
        string GetFingerPrint();
    }
}
