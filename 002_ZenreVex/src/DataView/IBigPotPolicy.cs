using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tells whether a hand was a big pot won or lost.
    /// </summary>
    public interface IBigPotPolicy
    {
        bool IsBigWin(ReportHandData reportHandData);

        bool IsBigLoss(ReportHandData reportHandData);
    }
}
