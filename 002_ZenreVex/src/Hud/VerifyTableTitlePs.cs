using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A PokerStars table window shows its stakes ("$0.01/$0.02") or its tournament
    /// ("Tournament 123 Table 4") after the first " - "; while a table is opening, or for a Zoom
    /// pool waiting for a seat, the title is only the client's name and is not accepted.
    /// </summary>
    public class VerifyTableTitlePs : IVerifyTableTitle
    {
        public bool Verify(string tableTitle)
        {
            if (string.IsNullOrWhiteSpace(tableTitle) || tableTitle.Contains("Lobby"))
                return false;

            int dash = tableTitle.IndexOf(" - ", StringComparison.Ordinal);
            if (dash == -1)
                return false;

            string rest = tableTitle.Substring(dash);
            return rest.Contains("/") || tableTitle.Contains("Tournament ");
        }
    }
}
