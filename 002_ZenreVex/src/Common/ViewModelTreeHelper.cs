using System.Collections.Generic;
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

        /// <summary>
        /// The parents of the view model, nearest first.
        /// </summary>
        public static IEnumerable<object> GetAllParents(this ViewModelBase viewModel)
        {
            for (var parent = viewModel.Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
            {
                yield return parent;
            }
        }

        /// <summary>
        /// The children of the view model and, depth first, theirs.
        /// </summary>
        public static IEnumerable<object> GetAllChildren(this IParent viewModel)
        {
            foreach (var child in viewModel.GetChildren())
            {
                yield return child;
                if (child is IParent parent)
                {
                    foreach (var grandChild in parent.GetAllChildren())
                    {
                        yield return grandChild;
                    }
                }
            }
        }
    }
}
