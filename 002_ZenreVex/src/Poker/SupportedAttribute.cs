using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Marks a room whose own hand histories the program reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SupportedAttribute : Attribute
    {
    }
}
