/*
 * Passes a player's dynamic display data to that player's subscribers, using the same fixed 0 and
 * null keys in both Subscribe and Publish so that they match.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

using System;

namespace ZenreVex.DataView {
    public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData> {
        public void Subscribe(NicknameRoom player, Action<PlayerDynamicDisplayData> action) {
            Subscribe(0, player, null, action);
        }

        public void Publish(PlayerDynamicDisplayData playerDynamicDisplayData) {
            OnDataChanged(playerDynamicDisplayData.Player, 0, null, playerDynamicDisplayData);
        }
    }
}
