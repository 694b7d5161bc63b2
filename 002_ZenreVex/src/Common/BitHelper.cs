namespace ZenreVex.Common
{
    /// <summary>
    /// Reads and writes fields of bits packed into a long. A field is given by its width
    /// (count) and the index of its lowest bit (start), bit 0 being the least significant.
    /// </summary>
    public static class BitHelper
    {
        /// <summary>
        /// The count bits from start, e.g. GetBits(0b1101_0000, 4, 4) gives 0b1101.
        /// </summary>
        public static long GetBits(long value, int count, int start)
        {
            return (long)(((ulong)value >> start) & Mask(count));
        }

        /// <summary>
        /// The value with the count bits from start replaced by the low bits of bits; the other bits
        /// stay as they were.
        /// </summary>
        public static long SetBits(long value, long bits, int count, int start)
        {
            var mask = Mask(count) << start;
            return (long)(((ulong)value & ~mask) | (((ulong)bits << start) & mask));
        }

        public static bool GetBoolFromBits(long value, int index)
        {
            return GetBits(value, 1, index) != 0;
        }

        public static long SetBool(long value, int index, bool flag)
        {
            return SetBits(value, flag ? 1 : 0, 1, index);
        }

        /// <summary>
        /// How many of the value's 32 bits equal bitValue.
        /// </summary>
        public static int GetBitsCount(int value, bool bitValue)
        {
            var ones = System.Numerics.BitOperations.PopCount((uint)value);
            return bitValue ? ones : 32 - ones;
        }

        private static ulong Mask(int count)
        {
            return count >= 64 ? ulong.MaxValue : (1UL << count) - 1;
        }
    }
}
