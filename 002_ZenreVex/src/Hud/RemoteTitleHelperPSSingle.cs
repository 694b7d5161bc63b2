using System;
using System.Linq;
using System.Text.RegularExpressions;
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads one PokerStars table window title. The table name is what the hand history writes
    /// between the quotes of its "Table '...'" line: the table's own name for cash games, and
    /// "tournament-id table-number" for tournaments.
    /// </summary>
    public class RemoteTitleHelperPSSingle : ITableTitleDataHelper
    {
        // examples: "Alpha III - $0.01/$0.02 USD - No Limit Hold'em - Logged In as Hero"
        //           "$1.00+$0.10 NLHE [180 Players, Turbo] - Blinds 10/20 - Tournament 2468013579 Table 5 - Logged In as Hero"
        private static readonly Regex TourneyRegex = new Regex(@"Tournament (\d+) Table (\d+)", RegexOptions.Compiled);
        private static readonly Regex LimitAbbrRegex = new Regex(@"\b(FL|LHE)\b", RegexOptions.Compiled);
        private static readonly Regex StakesRegex = new Regex(@"[^\s/]*?(\d[\d,.]*)/[^\d\s]*(\d[\d,.]*)", RegexOptions.Compiled);

        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            var tourney = TourneyRegex.Match(tableTitle);
            res.IsTourney = tourney.Success;
            res.IsZoom = tableTitle.Contains("Zoom");
            res.IsCap = tableTitle.Contains(" Cap ") || tableTitle.StartsWith("Cap ", StringComparison.Ordinal);
            res.IsOmaha = tableTitle.Contains("Omaha") || tableTitle.Contains("PLO");
            res.IsPotLimit = tableTitle.Contains("Pot Limit") || tableTitle.Contains("PLO");
            res.IsLimit = !res.IsPotLimit && !tableTitle.Contains("No Limit") &&
                (tableTitle.Contains("Limit") || LimitAbbrRegex.IsMatch(tableTitle));
            // Anything that is not Omaha is taken as Hold'em.
            res.IsHoldem = !res.IsOmaha;

            if (res.IsTourney)
            {
                res.TableName = $"{tourney.Groups[1].Value} {tourney.Groups[2].Value}";

                // The buy-in precedes the game, "$1.00+$0.10"; the last part is the rake.
                string buyIn = new StringReader(tableTitle).ReadUntil(' ');
                if (buyIn != null && buyIn.Any(char.IsDigit))
                {
                    var parts = buyIn.Split('+').Select(x => HhReadHelper.ReadAmount(x)).ToList();
                    res.BuyIn = parts.Count > 1 ? parts.Take(parts.Count - 1).Sum() : parts[0];
                }
                else if (tableTitle.StartsWith("Freeroll", StringComparison.Ordinal))
                {
                    res.BuyIn = 0;
                }
            }
            else
            {
                // The cash table's name is the title up to the first " - ".
                int dash = tableTitle.IndexOf(" - ", StringComparison.Ordinal);
                res.TableName = (dash == -1 ? tableTitle : tableTitle.Substring(0, dash)).Trim();
            }

            var stakes = StakesRegex.Match(tableTitle);
            if (stakes.Success)
                res.BBAmount = HhReadHelper.ReadAmount(stakes.Groups[2].Value);

            return res;
        }
    }
}
