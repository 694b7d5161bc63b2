using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Display name of an enum member (a room, a converter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
