using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Memory figures in megabytes for the memory log and telemetry.
    /// </summary>
    public class MemoryProvider
    {
        private const double BytesInMb = 1024 * 1024;

        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx status);

        /// <summary>
        /// Private memory of this process.
        /// </summary>
        public double GetUsedMemory()
        {
            using (var process = Process.GetCurrentProcess())
                return Math.Round(process.PrivateMemorySize64 / BytesInMb, 1);
        }

        /// <summary>
        /// Physical memory not in use on the machine. Off Windows the runtime's figures of its
        /// last garbage collection stand in.
        /// </summary>
        public double GetAvailableMemoryMb()
        {
            try
            {
                var status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf<MemoryStatusEx>() };

                if (GlobalMemoryStatusEx(ref status))
                    return Math.Round(status.AvailPhys / BytesInMb, 1);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
            }

            var info = GC.GetGCMemoryInfo();
            return Math.Round(Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes) / BytesInMb, 1);
        }
    }
}
