/*
 * Relays PlayerBadgeActivated events, handled on the UI thread, as data-change notices carrying
 * the player, the badge id and the game type taken from the event's game type option.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public class PlayerBadgeActivatedEventAggregator : PlayerDataEventAggregator
    {
        public PlayerBadgeActivatedEventAggregator()
        {
            Workflow.EventAggregator.GetEvent<PlayerBadgeActivated>().Subscribe(OnDatabasePlayerBadgeActivated, ThreadOption.UIThread);
        }

        private void OnDatabasePlayerBadgeActivated(PlayersBadgeEventArgs e)
        {
            OnDataChanged(e.Player, e.BadgeId, e.GameTypeOption.GameType);
        }
    }
}
