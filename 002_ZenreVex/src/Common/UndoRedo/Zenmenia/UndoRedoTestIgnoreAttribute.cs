using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Marker only: the member holds layout state (rendered sizes and the like) that undo does not
    /// restore, so comparisons of a view model before a change and after its undo leave it out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
