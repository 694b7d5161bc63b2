using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// The memory figures (MB) a memory alarm was raised on. OverpassMemoryLimit: the policy's
    /// limit was passed; otherwise the runtime reported a high memory load on the machine.
    /// </summary>
    public class MemoryEventArgs : EventArgs
    {
        public bool OverpassMemoryLimit;
        public float AvailableMemoryMb;
        public float UsedMemoryMb;

        public override string ToString() => $"available {AvailableMemoryMb} MB, used {UsedMemoryMb} MB";
    }
}
