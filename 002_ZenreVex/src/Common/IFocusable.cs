using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// An element of which at most one in its scope is focused (the one the editor edits).
    /// </summary>
    public interface IFocusable
    {
        bool IsFocused { get; set; }
    }

    /// <summary>
    /// A focusable element that tells its container when it gains or loses the focus.
    /// </summary>
    public interface IFocusable<T> : IFocusable
    {
        event Action<T> GotFocus;
        event Action<T> LostFocus;
    }
}
