using System;
using System.Text.RegularExpressions;
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads iPoker table window titles. The title starts with the table name the hand history
    /// writes in &lt;tablename&gt;; for tournaments that name is the tournament's name and the table
    /// number ("Sunday, 2"), and the title names the tournament id after "Tournament".
    /// </summary>
    public class TableTitleParserIPoker : ITableTitleDataHelper
    {
        // examples: "Manchester - €0.02/€0.04 - NL Hold'em"
        //           "Sunday, 2 - 100/200 - NL Hold'em - Tournament 90004"
        private static readonly Regex TourneyTableRegex = new Regex(@",\s*(Table\s*)?\d+$", RegexOptions.Compiled);
        private static readonly Regex StakesRegex = new Regex(@"(\d[\d,.]*)/[^\d\s]*(\d[\d,.]*)", RegexOptions.Compiled);

        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            int dash = tableTitle.IndexOf(" - ", StringComparison.Ordinal);
            res.TableName = (dash == -1 ? tableTitle : tableTitle.Substring(0, dash)).Trim();
            string game = dash == -1 ? string.Empty : tableTitle.Substring(dash);

            res.IsTourney = TourneyTableRegex.IsMatch(res.TableName) || game.Contains("Tournament") || game.Contains("Sit & Go");
            res.IsZoom = game.Contains("Speed") || game.Contains("Fast");
            res.IsOmaha = game.Contains("Omaha") || game.Contains("PLO");
            res.IsPotLimit = game.Contains("Pot Limit") || game.Contains(" PL") || game.Contains("PLO");
            res.IsLimit = !res.IsPotLimit && !game.Contains("No Limit") && !game.Contains(" NL") &&
                (game.Contains(" FL") || game.Contains("Limit") || game.Contains(" L "));
            // Anything that is not Omaha is taken as Hold'em.
            res.IsHoldem = !res.IsOmaha;

            var stakes = StakesRegex.Match(game);
            if (stakes.Success)
                res.BBAmount = HhReadHelper.ReadAmount(stakes.Groups[2].Value);

            return res;
        }
    }
}
