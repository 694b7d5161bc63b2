/*
 * Maps seat Positions flags to and from their text abbreviations and distances from the button,
 * and combines them as bit sets. Each single position is one bit. GetDescription,
 * ToStringRepresentation and GetPositionShifted all rely on that, working from bit indices 0 to 9
 * and from the ratio between neighbouring flag values. ToPosAbbr supplies the per-bit names for
 * GetDescription, and Format supplies run text for ToStringRepresentation.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


namespace ZenreVex.Poker
{
    public static class PositionExtensions
    {
        /// <summary>
        /// The union of all ten single-seat flags.
        /// </summary>
        public const Positions AllPositions =
            Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions ToPosition(this string str)
        {
            // Upper-casing first makes the match case-insensitive, so "btn" gives BTN. Unknown
            // text throws.
            switch (str.ToUpper())
            {
                case "UTG": return Positions.UTG;
                case "UTG1": return Positions.UTG1;
                case "UTG2": return Positions.UTG2;
                case "MP": return Positions.MP;
                case "MP1": return Positions.MP1;
                case "MP2": return Positions.MP2;
                case "CO": return Positions.CO;
                case "BTN": return Positions.BTN;
                case "SB": return Positions.SB;
                case "BB": return Positions.BB;
            }

            throw new ArgumentException("ToPosition: " + str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DistanceToBtn(this Positions pos)
        {
            // Counts seats back from the button, with the blinds farthest away: SB at 9. A
            // combined or zero value throws.
            switch (pos)
            {
                case Positions.BTN: return 0;
                case Positions.CO: return 1;
                case Positions.MP2: return 2;
                case Positions.MP1: return 3;
                case Positions.MP: return 4;
                case Positions.UTG2: return 5;
                case Positions.UTG1: return 6;
                case Positions.UTG: return 7;
                case Positions.BB: return 8;
                case Positions.SB: return 9;
            }

            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPosAbbr(this Positions pos)
        {
            // Only single flags have an abbreviation. Combined or zero values return null.
            switch (pos)
            {
                case Positions.MP: return "MP";
                case Positions.UTG: return "UTG";
                case Positions.UTG1: return "UTG1";
                case Positions.UTG2: return "UTG2";
                case Positions.CO: return "CO";
                case Positions.MP1: return "MP1";
                case Positions.MP2: return "MP2";
                case Positions.BTN: return "BTN";
                case Positions.SB: return "SB";
                case Positions.BB: return "BB";
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions GetNextPosition(this Positions pos, int tableSize)
        {
            // Moving one bit left gives the next flag. With tableSize 6 the limit is 1 << 5 = 32,
            // so 16 becomes 32, while 32 would become 64, which exceeds the limit and wraps to BB.
            var next = ((int) pos) << 1;
            if (next > 1 << (tableSize - 1))
            {
                return Positions.BB;
            }

            return (Positions) next;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount)
        {
            // Heads-up, only SB counts as in position, whatever the hero's seat.
            if (activePlayersCount == 2)
            {
                return pos == Positions.SB;
            }

            if (pos == 0)
            {
                return false;
            }

            if (herosPos == 0)
            {
                return false;
            }

            if (pos == Positions.BB && herosPos == Positions.SB)
                return true;

            // These comparisons rely on the underlying flag values. pos must be at or above BTN,
            // and then it is in position when it lies below the hero's value or the hero sits at
            // or below SB.
            if (pos < Positions.BTN)
                return false;

            return pos < herosPos || herosPos <= Positions.SB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Intersect(this Positions pos1, Positions pos2)
        {
            // Zero means no position, so it never intersects, even with itself.
            if (pos1 == 0 || pos2 == 0)
            {
                return false;
            }

            return (pos1 & pos2) > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this Positions pos)
        {
            string result = default(string);

            // When all five early seats from UTG to MP1 are present, they collapse into one
            // "UTG-MP1" entry. XOR then clears those bits so they are not listed again.
            Positions UTGPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;
            if ((pos & UTGPositions) == UTGPositions)
            {
                result = "UTG-MP1,";
                pos = pos ^ UTGPositions;
            }

            // Bits are scanned from index 9 down to 0, and each set bit's abbreviation is followed
            // by a comma. The trailing separator is handled by CutLastChar.
            for (int i = 9; i >= 0; i--)
            {
                if (((int) pos & (1 << i)) > 0)
                {
                    result += ((Positions) (1 << i)).ToPosAbbr() + ",";
                }
            }

            return result.CutLastChar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringRepresentation(this Positions positions)
        {
            // A single flag prints as its enum name, and an empty set gives null.
            List<Positions> posList = ZenreVex.Common.EnumHelper.GetFlags(positions).ToList();

            if (posList.Count == 1)
                return positions.ToString();

            if (posList.Count == 0)
                return null;

            string str = null;

            // The sort key is the negated value, so the following ratio checks compare each flag
            // with the one before it.
            posList.SortBy(x => -(int) x);
            Positions last = posList.Last();
            Positions first = posList.First();

            Positions prevPos = first;

            foreach (var pos in posList.NotEqual(first))
            {
                // A flag exactly half the previous one continues the current run. For flag values
                // 8, 4 and 2, the 4 is absorbed here, and the last flag, 2, closes the run as
                // Format(8, 2), producing "first-last".
                if ((int) prevPos / (int) pos == 2 && pos != last)
                {
                    prevPos = pos;
                    continue;                    
                }

                if (pos == last)
                {
                    str += str != null ? "," : "";

                    if ((int) prevPos / (int) pos == 2)
                    {
                        str += Format(first, pos);
                        continue;
                    }

                    // When the last flag does not continue the run, the open run is written first
                    // and the last flag is then appended on its own.
                    str += Format(first, prevPos);
                    str = str + "," + pos;
                }
                else
                {
                    // A gap ends the current run: it is written out, and a new run starts at this
                    // flag.
                    str = str + (str != null ? "," : "") + Format(first, prevPos);
                    first = pos;
                    prevPos = pos;
                }

            }

            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Format(Positions first, Positions pos)
        {
            // A run of two neighbouring flags (first exactly twice pos) is joined with a comma.
            // Longer runs use a dash between the endpoints.
            if (first == pos)
            {
                return first.ToString();
            }

            return string.Format("{0}{1}{2}", first, (int) first / (int) pos == 2 ? "," : "-", pos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount)
        {
            // Shifting subtracts delta from the bit index and wraps once around playersCount. For
            // example, index 2, delta 5 and 6 players give -3 + 6 = 3, so the result is 1 << 3. A
            // delta larger than playersCount would leave the index out of range.
            int index = pos.GetPositionIndex();
            int newIndex = index - delta;

            if (newIndex < 0)
                newIndex += playersCount;
            else if (newIndex > playersCount - 1)
                newIndex -= playersCount;

            return (Positions)(1 << newIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetPositionIndex(this Positions pos)
        {
            // The bit position is taken from the base-2 logarithm of the value, truncated to an
            // int.
            return (int) Math.Log((double) pos, 2);
        }       
    }
}
