/*
 * Keeps a hands-counter cell, a nickname and a statistics context so that each GetRootView call
 * can build a fresh manual counter view from them, at least 15 units wide, passed through the base
 * class's SetProperties before it is returned.
 */
using System.Windows;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandsCounterViewLogical : FrameworkElementLogical
    {
        private readonly HandsCounterCellContent cellContent;
        private readonly NicknameRoom nickname;
        private readonly StatisticsViewContext context;

        public HandsCounterViewLogical(HandsCounterCellContent cellContent, NicknameRoom nickname, StatisticsViewContext context)
        {
            this.cellContent = cellContent;
            this.nickname = nickname;
            this.context = context;
        }

        public override FrameworkElement GetRootView()
        {
            return SetProperties<HandsCounterManualView>(
                new HandsCounterManualView(cellContent, nickname, context) { MinWidth = 15 });
        }
    }
}
