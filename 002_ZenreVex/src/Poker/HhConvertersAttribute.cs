using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The converters that turn a room's hand histories into a format the program reads; such
    /// hands arrive as PokerStars text whose table name starts with the room's abbreviation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HhConvertersAttribute : Attribute
    {
        public HhConvertersAttribute(HhConverters[] converters)
        {
            Converters = converters;
        }

        public HhConverters[] Converters { get; }
    }
}
