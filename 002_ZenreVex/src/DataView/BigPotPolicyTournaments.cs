/*
 * Classifies a tournament hand as a big win or loss: the sign of AmountWon picks the direction,
 * and IsBigWon judges size by a big-blind swing or by share of the starting stack.
 */
using System;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BigPotPolicyTournaments : IBigPotPolicy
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
            if (absBB > 20)
            {
                return true;
            }
            // Example: starting stack 1000 with AmountWon -400 gives -0.4, which fails here but
            // passes the next test.
            if ((double)reportHandData.AmountWon / reportHandData.InitialStackSize > 0.3)
            {
                return true;
            }
            return (double)reportHandData.AmountWon / reportHandData.InitialStackSize < -0.3;
        }
    }
}
