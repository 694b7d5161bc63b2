using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Keeps a member (raw text, parse data) out of object logs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class LogIgnoreAttribute : Attribute
    {
    }
}
