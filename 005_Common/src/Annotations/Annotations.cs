using System;

namespace Common.Annotations
{
    /// <summary>
    /// Marks a value that is never null (for code analysis only).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that is used although no code calls it, e.g. through reflection or bindings.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
