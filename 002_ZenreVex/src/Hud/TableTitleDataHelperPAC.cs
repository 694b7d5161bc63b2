using System;
using System.Text.RegularExpressions;
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads Pacific (888poker) table window titles. The table name matches the hand history's
    /// "Table ..." line: the table's own name for cash games, "tournament-id table-number" for
    /// tournaments.
    /// </summary>
    public class TableTitleDataHelperPAC : ITableTitleDataHelper
    {
        // examples: "Aberdeen - $0.01/$0.02 No Limit Holdem - Logged in as Hero"
        //           "Tournament #70001 $1 + $0.10 - Table #2 - Blinds 10/20 - No Limit Holdem"
        private static readonly Regex TourneyRegex = new Regex(@"Tournament #(\d+).*?Table #(\d+)", RegexOptions.Compiled);
        private static readonly Regex StakesRegex = new Regex(@"(\d[\d,.]*)/[^\d\s]*(\d[\d,.]*)", RegexOptions.Compiled);

        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            var tourney = TourneyRegex.Match(tableTitle);
            res.IsTourney = tourney.Success;
            res.IsZoom = tableTitle.Contains("Snap");
            res.IsOmaha = tableTitle.Contains("Omaha");
            res.IsPotLimit = tableTitle.Contains("Pot Limit");
            res.IsLimit = tableTitle.Contains("Fix Limit") || tableTitle.Contains("Fixed Limit") ||
                (tableTitle.Contains(" Limit") && !tableTitle.Contains("No Limit") && !res.IsPotLimit);
            // Anything that is not Omaha is taken as Hold'em.
            res.IsHoldem = !res.IsOmaha;

            if (res.IsTourney)
            {
                res.TableName = $"{tourney.Groups[1].Value} {tourney.Groups[2].Value}";

                // "$1 + $0.10" between the id and " - Table": buy-in, then rake.
                int idEnd = tourney.Groups[1].Index + tourney.Groups[1].Length;
                int tableIndex = tableTitle.IndexOf(" - Table #", idEnd, StringComparison.Ordinal);
                if (tableIndex > idEnd)
                {
                    string buyIn = tableTitle.Substring(idEnd, tableIndex - idEnd);
                    if (buyIn.Trim().Length > 0)
                        res.BuyIn = HhReadHelper.ReadAmount(buyIn.Split('+')[0]);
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
