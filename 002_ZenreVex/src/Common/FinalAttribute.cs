using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member known only once the hand is over (pot, rake, next-hand estimates).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class FinalAttribute : Attribute
    {
    }
}
