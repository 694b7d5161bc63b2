using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The companion programs that can send live hand data for a room's tables.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SideSoftwareAttribute : Attribute
    {
        public SideSoftwareAttribute(SideSoftware[] sideSoftware)
        {
            SideSoftware = sideSoftware;
        }

        public SideSoftware[] SideSoftware { get; }
    }
}
