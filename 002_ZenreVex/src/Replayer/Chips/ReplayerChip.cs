/*
 * Pairs a chip value with a file name as a mutable struct.
 */
namespace ZenreVex.Replayer.Chips {
    public struct ReplayerChip {
        public double Value;
        public string FileName;
    }
}
