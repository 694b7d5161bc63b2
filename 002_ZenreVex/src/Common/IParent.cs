using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that holds child view models (a popup its pages, a page its items).
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
