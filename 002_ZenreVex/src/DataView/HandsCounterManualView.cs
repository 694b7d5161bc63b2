using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell with the number of the player's hands: those that hit the cell's
    /// filter, or all hands when no filter is set; over all game types.
    /// </summary>
    public class HandsCounterManualView : TextBlock
    {
        public HandsCounterManualView(HandsCounterCellContent cellContent, NicknameRoom player, StatisticsViewContext context)
        {
            PlayersStatisticsData psd = Workflow.Get<IPlayerStatisticsDataProvider>()?.GetPsd(player);
            int count = 0;
            if (psd != null)
            {
                count = cellContent.FilterId == 0
                    ? psd.TotalHandsCount
                    : psd.GameTypesData.Values.Sum(x => x?.GetStatData(cellContent.FilterId)?.Cases ?? 0);
            }

            Text = count.ToString(CultureInfo.InvariantCulture);
            HorizontalAlignment = cellContent.HorizontalAlignment;
            VerticalAlignment = cellContent.VerticalAlignment;
            this.WithFontOptions(cellContent.TemplatableFontOptions?.Value ?? FontOptions.Default);
        }
    }
}
