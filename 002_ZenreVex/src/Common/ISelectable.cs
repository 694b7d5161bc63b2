using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// An element that can take part in a selection (editor items, cells, tabs, tree items).
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// A selectable element that tells its container when it becomes selected or unselected.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
        event Action<T> Selected;

        event Action<T> Unselected;
    }
}
