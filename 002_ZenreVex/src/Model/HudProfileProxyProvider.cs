using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
    /// <summary>
    /// Gives the checks of a HUD profile's display filters (the filters in the display options of
    /// its stat page items and stats table cells).
    /// </summary>
    public class HudProfileProxyProvider
    {
        private readonly FilterCheckProxyProvider filterCheckProxyProvider;

        public HudProfileProxyProvider(FilterCheckProxyProvider filterCheckProxyProvider)
        {
            this.filterCheckProxyProvider = filterCheckProxyProvider;
        }

        /// <summary>
        /// Null for an unknown profile; filters that no longer exist are left out.
        /// </summary>
        public PopupProxy GetProxy(int hudProfileId)
        {
            Popup popup = MultyEntityExtensions.GetEntity<HudProfile>(hudProfileId)?.Popup;
            if (popup == null)
                return null;

            IEnumerable<DisplayOptions> displayOptions = popup.GetAllStatPageItems().Select(x => x.DisplayOptions)
                .Concat(popup.GetAllCells().Select(x => x.DisplayOptions))
                .Where(x => x != null);

            return new PopupProxy
            {
                DisplayFiltersProxies = displayOptions.SelectMany(x => x.GetDisplayFiltersIds()).Distinct()
                    .Select(x => filterCheckProxyProvider.GetProxy(x))
                    .Where(x => x != null)
                    .ToList()
            };
        }
    }
}
