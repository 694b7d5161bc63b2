/*
 * Converts Streets between the short codes "PF", "F", "T" and "R", the full names, the following
 * street, and a preflop/postflop HandStage. ToStreet and ToShortAbbr are inverses for the four
 * streets. Unknown values throw in the parsing, short-code and next-street methods, but ToLongAbbr
 * returns null.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class StreetsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets ToStreet(this string streetStr)
        {
            // Matching is case-sensitive and exact, so "pf" throws.
            switch (streetStr)
            {
                case "PF":
                    return Streets.Preflop;
                case "F":
                    return Streets.Flop;
                case "T":
                    return Streets.Turn;
                case "R":
                    return Streets.River;
            }

            throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShortAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "PF";

                case Streets.Flop:
                    return "F";

                case Streets.Turn:
                    return "T";

                case Streets.River:
                    return "R";
            }

            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "Preflop";

                case Streets.Flop:
                    return "Flop";

                case Streets.Turn:
                    return "Turn";

                case Streets.River:
                    return "River";
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets? NextStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return Streets.Flop;
                case Streets.Flop:
                    return Streets.Turn;
                case Streets.Turn:
                    return Streets.River;
                case Streets.River:
                    // The river has no following street, which is signalled by null rather than an
                    // exception.
                    return null;
            }

            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStage ToHandStage(this Streets street)
	    {
            // Every street other than preflop, including any unlisted value, maps to Postflop.
            return street == Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
        }
    }
}
