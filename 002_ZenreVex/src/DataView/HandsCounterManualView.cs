/*
 * Shows one player's hands count for the cell's filter in a table cell. It reads the count once
 * when built. After that it listens to counter change events and rewrites its text only for events
 * that match both its filter id and its player.
 */
using System.Globalization;
using System.Windows.Controls;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell with the number of the player's auto-imported hands that are cases of
    /// the cell's filter, as the program counts them; it follows the count.
    /// </summary>
    public class HandsCounterManualView : TextBlock
    {
        private readonly HandsCounterCellContent cellContent;
        private readonly NicknameRoom player;

        public HandsCounterManualView(HandsCounterCellContent cellContent, NicknameRoom player, StatisticsViewContext context)
        {
            this.cellContent = cellContent;
            this.player = player;
            HorizontalAlignment = cellContent.HorizontalAlignment;
            VerticalAlignment = cellContent.VerticalAlignment;
            this.WithFontOptions(cellContent.TemplatableFontOptions?.Value ?? FontOptions.Default);
            // The counter provider may not be registered; the cell then shows 0 until a change
            // event arrives.
            SetCount(Workflow.Get<HandsCounterDataProvider>()?.GetHandsCount(cellContent.FilterId, player) ?? 0);
            // Events are handled on the UI thread because the handler sets Text.
            Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Subscribe(OnHandsCounterValueChanged, ThreadOption.UIThread);
        }

        private void OnHandsCounterValueChanged(HandsCounterValueChangedArgs args)
        {
            if (args.CounterFilterId == cellContent.FilterId && args.Player.Equals(player))
                SetCount(args.NewHandsCount);
        }

        private void SetCount(int count)
        {
            Text = count.ToString(CultureInfo.InvariantCulture);
        }
    }
}
