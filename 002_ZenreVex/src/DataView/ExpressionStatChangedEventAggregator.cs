/*
 * On each PsdChanged event, handled on the UI thread, every cached expression stat whose
 * expression uses any changed filter id is reported once, with its id, for the event's player and
 * game type.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    public class ExpressionStatChangedEventAggregator : PlayerDataEventAggregator
    {
        /// <summary>
        /// The repository is static, so one instance fetched once is shared by all aggregators of
        /// this type.
        /// </summary>
        private static Repository<ExpressionStat> expressionsCache;

        static ExpressionStatChangedEventAggregator()
        {
            expressionsCache = Workflow.Get<Repository<ExpressionStat>>();
        }

        public ExpressionStatChangedEventAggregator()
        {
            Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnFilterChanged, ThreadOption.UIThread);
        }

        private void OnFilterChanged(PsdChangedEventArgs e)
        {
            expressionsCache.ListObjects.Where(x => x.Expression.FiltersIds.Any(y => e.ChangedFiltersIds.Contains(y)))
                .ForEach(x => OnDataChanged(e.Player, x.Id, e.GameType));
        }
    }
}
