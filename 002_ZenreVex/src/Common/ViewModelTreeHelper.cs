using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Walks up the chain of view models through their Parent.
    /// </summary>
    public static class ViewModelTreeHelper
    {
        /// <summary>
        /// The nearest parent of the given type above the view model (the view model itself is
        /// not counted), or null.
        /// </summary>
        public static T FindParent<T>(object viewModel) where T : class
        {
            return (viewModel as ViewModelBase)?.FindParent<T>();
        }

        /// <summary>
        /// The outermost view model of the given type among the view model and its parents, or
        /// null: for nested pages, the page at the root.
        /// </summary>
        public static T FindRootParent<T>(object viewModel) where T : class
        {
            T root = null;
            for (var current = viewModel; current != null; current = (current as ViewModelBase)?.Parent)
            {
                if (current is T found)
                    root = found;
            }
            return root;
        }
    }
}
