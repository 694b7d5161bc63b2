using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Short code of an enum member, e.g. "PS" for PokerStars; converted table names start with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AbbreviationAttribute : Attribute
    {
        public AbbreviationAttribute(string abbreviation)
        {
            Abbreviation = abbreviation;
        }

        public string Abbreviation { get; }
    }
}
