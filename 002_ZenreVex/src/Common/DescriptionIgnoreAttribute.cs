using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Leaves the member out of the description built from an object's members (e.g. display
    /// options), because it is described another way or not at all.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DescriptionIgnoreAttribute : Attribute
    {
    }
}
