/*
 * Sets a stats table cell's text to a nickname and gives it its own font options built from the
 * defaults.
 */
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell with the player's nickname.
    /// </summary>
    public class NicknameCellContentViewLogical : TextBlockLogical
    {
        private readonly NicknameCellContent content;

        public NicknameCellContentViewLogical(NicknameCellContent content, StatisticsViewData data, StatisticsViewContext context)
        {
            this.content = content;
            // The nickname of the statistics data wins; with neither nickname set, the cell's text
            // stays null.
            Text = data.Nickname ?? data.PlayerInHand?.Nickname;
            FontOptions = FontOptions.Default.Clone();
        }
    }
}
