/*
 * Relays PlayerBadgeDeactivated events, handled on the UI thread, as data-change notices carrying
 * the player, the badge id and the game type taken from the event's game type option.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public class PlayerBadgeDeactivatedEventAggregator : PlayerDataEventAggregator
    {
        public PlayerBadgeDeactivatedEventAggregator()
        {
            Workflow.EventAggregator.GetEvent<PlayerBadgeDeactivated>().Subscribe(OnDatabasePlayerBadgeDeactivated, ThreadOption.UIThread);
        }

        private void OnDatabasePlayerBadgeDeactivated(PlayersBadgeEventArgs e)
        {
            OnDataChanged(e.Player, e.BadgeId, e.GameTypeOption.GameType);
        }
    }
}
