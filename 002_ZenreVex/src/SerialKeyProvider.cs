using System;
using ZenreVex.Config;

namespace ZenreVex
{
    /// <summary>
    /// The user's serial key. With one, start-up asks the server for the licence of that key;
    /// without, for the trial of this machine.
    /// </summary>
    public static class SerialKeyProvider
    {
        public static Guid? SerialKey => ConfigSerialKey.I.SerialKey;

        /// <summary>
        /// Stores a serial the server has verified; it counts from the next start.
        /// </summary>
        public static void SetSerialKey(Guid serialKey)
        {
            ConfigSerialKey.I.SerialKey = serialKey;
            ConfigSerialKey.I.Save();
        }
    }
}
