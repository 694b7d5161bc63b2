using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Totals of the cash sessions shown: their number, the time played and the winnings.
    /// </summary>
    public class SessionsSummary
    {
        public int SessionsCount { get; set; }

        public TimeSpan Duration { get; set; }

        public WinningsData WinningsData { get; set; } = new WinningsData(false);

        public SessionsSummary Add(CashSession session)
        {
            SessionsCount++;
            Duration += session.Length;
            WinningsData.Add(session.WinningsData);
            return this;
        }
    }
}
