using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One check proxy per filter id, shared by all who ask. A saved filter updates its proxy in
    /// place and a deleted one empties it, so holders of a proxy always check the current filter.
    /// </summary>
    public class FilterCheckProxyProvider
    {
        private readonly Dictionary<int, FilterCheckProxy> proxies = new Dictionary<int, FilterCheckProxy>();

        public FilterCheckProxyProvider()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(OnFilterSaved, true);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Filter>>().Subscribe(OnFilterDeleted, true);
        }

        /// <summary>
        /// The proxy of a loaded filter; null when no filter has the id.
        /// </summary>
        public FilterCheckProxy GetProxy(int filterId)
        {
            FilterCheckProxy proxy = GetProxyReference(filterId);
            return proxy.BaseFilter != null ? proxy : null;
        }

        /// <summary>
        /// The proxy kept for the id, made now if need be: empty while no filter has the id, and
        /// filled when one is saved under it.
        /// </summary>
        public FilterCheckProxy GetProxyReference(int filterId)
        {
            lock (proxies)
            {
                if (!proxies.TryGetValue(filterId, out FilterCheckProxy proxy))
                {
                    proxy = new FilterCheckProxy(filterId.GetEntity<Filter>());
                    proxies.Add(filterId, proxy);
                }
                else if (proxy.BaseFilter == null)
                {
                    proxy.SetFilter(filterId.GetEntity<Filter>());
                }
                return proxy;
            }
        }

        private void OnFilterSaved(Filter filter)
        {
            lock (proxies)
            {
                if (proxies.TryGetValue(filter.Id, out FilterCheckProxy proxy))
                    proxy.SetFilter(filter);
            }
        }

        private void OnFilterDeleted(Filter filter)
        {
            lock (proxies)
            {
                if (proxies.TryGetValue(filter.Id, out FilterCheckProxy proxy))
                    proxy.SetFilter(null);
            }
        }
    }
}
