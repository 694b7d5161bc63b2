using System.Collections.Generic;

namespace ZenreVex.Model
{
    /// <summary>
    /// What a HUD profile needs checked in each hand: the checks of the display filters its items
    /// and cells are shown by.
    /// </summary>
    public class PopupProxy
    {
        public List<FilterCheckProxy> DisplayFiltersProxies = new List<FilterCheckProxy>();
    }
}
