using System;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;
using JetBrains.Annotations;

namespace ZenreVex.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads the double starting at provided string. Use this method when reading double from the tracker`s file.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="startingStr">The starting string.</param>
        [Pure]
        public static double ReadDouble(this string str, string startingStr)
        {
            return ReadDouble(str, 0, startingStr);
        }

        /// <summary>
        /// Reads the double. If startingIndex is specified then reading the double starting with specified index
        /// of the string. If startingStr is specified then reading the double after the startingStr found in string.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="startingIndex">Index of the starting.</param>
        /// <param name="startingStr">The starting string.</param>
        [Pure]
        public static double ReadDouble(this string str, int startingIndex = 0, string startingStr = null)
        {
            // The startingStr search runs only when reading from the start; with a nonzero
            // startingIndex it is ignored.
            if (startingIndex == 0)
            {
                if (startingStr != null)
                {
                    // An ordinal search, so culture rules do not affect the match.
                    startingIndex = str.IndexOf(startingStr, startingIndex, StringComparison.Ordinal);
                    // A missing marker yields 0, the same as a real zero value.
                    if (startingIndex == -1)
                        return 0;
                    // Reading begins just after the marker, e.g. "Pot: 12.5" with marker "Pot: "
                    // reads 12.5.
                    startingIndex += startingStr.Length;
                }
            }

            return new StringReader(str).SkipTo(startingIndex).ReadDouble();
        }
    }
}
