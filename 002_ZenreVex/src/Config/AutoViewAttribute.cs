using System;

namespace ZenreVex.Config
{
    /// <summary>
    /// Marks a settings object whose page is made from its fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoViewAttribute : Attribute
    {
    }
}
