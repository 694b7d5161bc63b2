using System;

namespace ZenreVex
{
    /// <summary>
    /// Marks a member that changes while a live (dynamic) hand goes on, as against Initial and
    /// Final ones. It sits in the root namespace so that [Dynamic] in ZenreVex.* files binds to it
    /// before System.Runtime.CompilerServices.DynamicAttribute, which those files also import.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DynamicAttribute : Attribute
    {
    }
}
