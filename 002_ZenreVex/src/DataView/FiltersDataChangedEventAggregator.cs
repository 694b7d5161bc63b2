/*
 * Listens on the UI thread for PsdChanged and raises one data-changed notification for the event's
 * player and game type for each changed filter id.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView {
    public class FiltersDataChangedEventAggregator : PlayerDataEventAggregator {
        public FiltersDataChangedEventAggregator() {
            Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(StatsProvider_PlayerStatsChanged, ThreadOption.UIThread);
        }

        private void StatsProvider_PlayerStatsChanged(PsdChangedEventArgs e) {
            e.ChangedFiltersIds.ForEach(x => OnDataChanged(e.Player, x, e.GameType));
        }
    }
}
