using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model whose data is loaded after its view is shown (LoadingControl shows a progress
    /// ring meanwhile); ReloadRequested asks the view to run Reload the same way.
    /// </summary>
    public interface IRequireLoad
    {
        event Action ReloadRequested;

        void Load();

        void Reload();
    }
}
