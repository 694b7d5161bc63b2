using System;

namespace ZenreVex.Config
{
    /// <summary>
    /// Marks a class as one of the program's settings objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }
}
