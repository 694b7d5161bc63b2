using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member known when the hand starts (room, blinds, seats); the hand log writes these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class InitialAttribute : Attribute
    {
    }
}
