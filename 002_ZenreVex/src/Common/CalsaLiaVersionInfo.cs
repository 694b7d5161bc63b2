/*
 * Holds a four-part dotted version number, parses it from text, formats it back in the same dotted
 * form and compares it against another version part by part.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class CalsaLiaVersionInfo
    {
        public int FirstVersionNumber;
        public int SecondVersionNumber;
        public int ThirdVersionNumber;
        public int FourthVersionNumber;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CalsaLiaVersionInfo Parse(string str)
        {
            // The text needs at least four dot-separated numeric parts. Fewer parts throw
            // IndexOutOfRangeException, non-numeric parts throw from Convert.ToInt32, and any
            // parts after the fourth are ignored.
            string[] split = str.Split('.');

            return new CalsaLiaVersionInfo()
            {
                FirstVersionNumber = Convert.ToInt32(split[0]),
                SecondVersionNumber = Convert.ToInt32(split[1]),
                ThirdVersionNumber = Convert.ToInt32(split[2]),
                FourthVersionNumber = Convert.ToInt32(split[3])
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHigherOrEqual(int first, int second, int third, int forth)
        {
            if (FirstVersionNumber != first)
                return FirstVersionNumber > first;
            if (SecondVersionNumber != second)
                return SecondVersionNumber > second;
            if (ThirdVersionNumber != third)
                return ThirdVersionNumber > third;
            return FourthVersionNumber >= forth;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", this.FirstVersionNumber, this.SecondVersionNumber, this.ThirdVersionNumber, this.FourthVersionNumber);
        }
    }
}
