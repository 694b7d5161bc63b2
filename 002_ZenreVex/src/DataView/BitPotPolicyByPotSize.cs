/*
 * Classifies a hand as a big win or loss by its big-blind swing alone; the sign of AmountWon picks
 * the direction and IsBigWon judges size.
 */
using System;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BitPotPolicyByPotSize : IBigPotPolicy
    {
        public bool IsBigWin(ReportHandData reportHandData)
        {
            return reportHandData.AmountWon > 0 && IsBigWon(reportHandData);
        }

        public bool IsBigLoss(ReportHandData reportHandData)
        {
            return reportHandData.AmountWon < 0 && IsBigWon(reportHandData);
        }

        private bool IsBigWon(ReportHandData reportHandData)
        {
            var absBB = Math.Abs(reportHandData.AmountWonInBb);
            // Limit games use a lower bar, so a 6 bb swing is big there but not elsewhere.
            if (reportHandData.IsLimit)
            {
                return absBB > 5;
            }
            return absBB > 20;
        }
    }
}
