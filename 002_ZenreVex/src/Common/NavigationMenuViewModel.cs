using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The navigation menu at the top of a tool window; it names the window it is shown in.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
        public NavigationMenuViewModel(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
