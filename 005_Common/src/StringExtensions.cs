/*
 * Extension helpers for strings: cutting text between markers, ordinal search shortcuts, pulling
 * integers and decimals out of free text, splitting into lines, and turning color text into WPF
 * brushes. The methods keep no shared state. A few build on each other: ParseDouble uses
 * ReplaceFirst, BetweenFirstAndLast and BetweenLastAndLast use LastIndexOfOrdinal, and GetStrokes
 * trims each line with RemoveStrokeEndings. Several methods throw when a searched marker is
 * absent, while the null-guarded ones return null or the input unchanged.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Xml.Linq;

namespace Common
{
    public static class StringExtensions
    {
        #region GUID Extensions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidGuid(this string str)
        {
            // Guid.TryParse returns false for null or malformed text instead of throwing.
            return System.Guid.TryParse(str, out _);
        }

        #endregion

        #region Replace Extensions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceFirst(this string str, string before, string after)
        {
            // If before is absent, index is -1 and Remove throws ArgumentOutOfRangeException, so
            // callers must know the text occurs.
            var index = str.IndexOf(before, System.StringComparison.Ordinal);
            str = str.Remove(index, before.Length);
            return str.Insert(index, after);
        }

        #endregion

        #region Cut

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChars(this string str, int length)
        {
            // Null or empty input is returned as is; a length larger than the string throws.
            return string.IsNullOrEmpty(str) ? str : str.Remove(str.Length - length, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChar(this string str)
        {
            return string.IsNullOrEmpty(str) ? str : str.Remove(str.Length - 1, 1);
        }

        #endregion

        #region XLower/Upper

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerExceptFirst(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            // ToLower and ToUpper use the current culture, so "hELLO" becomes "Hello" by lowering
            // everything and then raising the first character.
            str = str.ToLower();
            var firstLetter = str.Substring(0, 1).ToUpper();
            str = str.Remove(0, 1);
            return firstLetter + str;
        }

        #endregion

        #region InScopes

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InScopes(this string str, bool withSpace = false)
        {
            // Text already wrapped in parentheses, ignoring outer whitespace, is returned
            // untouched; with withSpace, "a" becomes "( a )".
            if (IsInScopes(str))
                return str;

            return $"({(withSpace ? " " : null)}{str}{(withSpace ? " " : null)})";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInScopes(this string str)
        {
            // Only the first and last non-blank characters are checked, so "(a) + (b)" also counts
            // as wrapped.
            return str.Trim().StartsWith("(") && str.Trim().EndsWith(")");
        }

        #endregion

        #region GetNumeric

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> GetOnlyNumeric(this string str)
        {
            var result = new List<int>();
            // Each loop step takes the first run of digits, then removes every copy of that run
            // from the text. For example, "a12b3c12" yields 12 and leaves "ab3c", then yields 3. A
            // run longer than int can hold makes int.Parse throw OverflowException.
            var num = Regex.Match(str, @"\d+").Value; ;

            while (!string.IsNullOrEmpty(num))
            {
                result.Add(int.Parse(num));
                str = str.Replace(num, "");
                num = Regex.Match(str, @"\d+").Value;
            }

            return result;
        }

        #endregion

        #region Count_of_...

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CountOf(this string str, char charToCheck) =>
            (int)str.LongCount(c => c == charToCheck);

        #endregion

        #region From ... to ...

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromLastToEnd(this string str, string lastStr) =>
            str.Substring(str.LastIndexOf(lastStr) + lastStr.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromFirstToEnd(this string str, string firstStr) =>
            str.Substring(str.IndexOf(firstStr) + firstStr.Length);

        #endregion

        #region Remove chars

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveLast(this string str, int count) =>
            str.Remove(str.Length - count, count);

        #endregion

        #region Between ... and ...

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndNext(this string str, 
                                                 string first, 
                                                 string next, 
                                                 int startIndex = 0)
        {
            int beginIndex = 0;
            int moreIndex;
            int size;

            // Example: "key=[abc] x" with "[" and "]" gives begin 4, beginIndex 5, moreIndex 8,
            // size 3, so the result is "abc". Either marker missing returns null.
            var begin = str.IndexOf(first, startIndex, System.StringComparison.Ordinal);

            if (begin == -1)
                return null;

            beginIndex = begin + first.Length;

            // next is searched only after the end of first, so a next that occurs earlier is
            // ignored.
            moreIndex = str.IndexOf(next, beginIndex, System.StringComparison.Ordinal);

            if (moreIndex == -1)
                return null;

            size = moreIndex - beginIndex;

            return str.Substring(beginIndex, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNextWord(this string str, string startStr)
        {
            // Cuts the text just past startStr, then takes it up to the first space. For example,
            // "id: 42 ok" with "id: " gives "42"; with no space left, the whole remainder is
            // returned.
            if(!string.IsNullOrEmpty(startStr))
                str = str.Substring(str.IndexOf(startStr, System.StringComparison.Ordinal) + startStr.Length);

            var spaceIndex = str.IndexOf(" ", System.StringComparison.Ordinal);

            if (spaceIndex == -1)
                return str;

            return str.Substring(0, spaceIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndLast(this string str, 
                                                 string first, 
                                                 string last, 
                                                 int startIndex = 0)
        {
            var begin = str.IndexOf(first, startIndex, System.StringComparison.Ordinal);

            if (begin == -1)
                return null;

            var beginIndex = begin + first.Length;
            // last is found from the end of the whole string; if it lies before beginIndex, size
            // is negative and Substring throws.
            var endIndex = str.LastIndexOfOrdinal(last);
            var size = endIndex - beginIndex;

            return str.Substring(beginIndex, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenLastAndLast(this string str, string last1, string last2)
        {
            // Example: "a/b/c.txt" with "/" and "." gives index1 4 and index2 5, so the result is
            // "c".
            var index1 = str.LastIndexOfOrdinal(last1) + last1.Length;
            var index2 = str.LastIndexOfOrdinal(last2);
            var result = str.Substring(index1, index2 - index1);

            return result;
        }

        #endregion

        #region Shortcuts

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinal(this string str, string subStr, int startIndex = 0) =>
            str.IndexOf(subStr, startIndex, System.StringComparison.Ordinal);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinalNoCase(this string str, string subStr, int startIndex = 0) =>
            str.IndexOf(subStr, startIndex, System.StringComparison.OrdinalIgnoreCase);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int LastIndexOfOrdinal(this string str, string subStr, int? startIndex = null) =>
            str.LastIndexOf(subStr, startIndex ?? str.Length, System.StringComparison.Ordinal);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinal(this string str, string subStr) =>
            str.StartsWith(subStr, System.StringComparison.Ordinal);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinalNoCase(this string str, string subStr) =>
            str.StartsWith(subStr, System.StringComparison.OrdinalIgnoreCase);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Remove(this string str, string str2remove) =>
            str?.Replace(str2remove, "");

        #endregion

        #region Parse string to value

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, int index = 0, string startingSubStr = null)
        {
            var doubleStr = string.Empty;
            var result    = 0.0;
            var gotDot    = false;

            // A nonzero index drops that many leading characters before any other step.
            if (index != 0)
                str = str.Substring(index);

            if (startingSubStr != null)
            {
                // Parsing starts at startingSubStr itself, not after it, so digits inside that
                // marker are read first. A missing marker returns 0.
                var subStrPos = str.IndexOf(startingSubStr, System.StringComparison.Ordinal);

                if (subStrPos == -1)
                    return 0d;

                str = str.Substring(subStrPos);
            }

            foreach (var c in str)
            {
                // gotDot actually becomes true at the first accepted digit. Before that, every
                // non-digit is skipped. After it, digits and point or comma characters are
                // appended, and any other character ends parsing with the last good value.
                // Example: "x=12.5mm" builds "1", "12", "12.", "12.5" and returns 12.5 at 'm'.
                if (!char.IsDigit(c) && (!gotDot || !c.IsPointOrComma()))
                {
                    if (gotDot)
                        return result;

                    continue;
                }

                if (!gotDot)
                    gotDot = true;

                doubleStr = doubleStr + c;

                // A trailing separator is not parsed yet, so "12." waits for the next digit.
                if (c.IsPointOrComma())
                    continue;

                // In the invariant culture a comma is a group separator, so "0,5" would not read
                // as a half; this rewrites it to "0.5". Only a leading "0," is rewritten.
                if (doubleStr.Length > 1 && doubleStr[1] == ',' && doubleStr[0] == '0')
                    doubleStr = doubleStr.ReplaceFirst("0,", "0.");

                // When the accumulated text stops parsing, such as "1.2.3", TryParse leaves result
                // at 0 and that 0 is returned.
                if (!double.TryParse(doubleStr, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                    return result;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, string startStr) =>
            str.ParseDouble(0, startStr);

        #endregion

        #region GetLastWord()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLastWord(this string str)
        {
            // The index is the last space plus one, so 0 means there is no space and the whole
            // string is the last word; a trailing space gives an empty string.
            var index = str.LastIndexOf(" ", System.StringComparison.Ordinal) + 1;

            if (index == 0)
                return str;

            return str.Substring(index, str.Length - index);
        }

        #endregion

        #region RemoveFirstStroke()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveFirstStroke(this string str) =>
            str.Remove(0, str.IndexOf("\n", System.StringComparison.Ordinal) + 1);

        #endregion

        #region GetBytes()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetBytes(this string str)
        {
            // Two bytes per char: the raw UTF-16 code units are copied in the platform's memory
            // byte order, with no encoding step.
            var bytes = new byte[str.Length * sizeof(char)];

            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);

            return bytes;
        }

        #endregion

        #region Get strokes

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this string str) =>
            str.Split('\n').Select(x => RemoveStrokeEndings(x)).ToList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this StringBuilder stringBuilder) =>
            stringBuilder.ToString().Split('\n').Select(x => RemoveStrokeEndings(x)).ToList();

        #endregion

        #region SaveIntoFile()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIntoFile(this string str, string path)
        {
            // FileHelper.CreateIfNotExists runs before File.WriteAllText, which replaces any
            // existing content.
            FileHelper.CreateIfNotExists(path);
            File.WriteAllText(path, str);
        }

        #endregion

        #region ToInt()/ToDouble()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this string str) =>
            System.Convert.ToInt32(str.Trim());

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str, double opacity)
        {
            Brush brush = null;

            if (str != null)
                brush = (Brush)new BrushConverter().ConvertFromString(str);

            if (brush == null) return null;

            brush.Opacity = opacity;
            brush.Freeze();
            return brush;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str)
        {
            // Null or blank text returns null before the cache is asked.
            if (string.IsNullOrWhiteSpace(str))
                return null;

            return BrushCache.Default.GetBrush(str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToContrastBrush(this string str)
        {
            if (str == null) return null;
            return (Brush)new BrushConverter().ConvertFromString(ToContrastBrushString(str));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToContrastBrushString(this string str)
        {
            Color color;

            if (str != null)
                color = (Color)ColorConverter.ConvertFromString(str);
            else
                return null;

            // Relative luminance from linear scRGB channels with the Rec. 709 weights. Black gives
            // 0, below 0.5, so the first constant is chosen; white gives 1, so the second is
            // chosen.
            return 0.2126 * color.ScR + 0.7152 * color.ScG + 0.0722 * color.ScB < 0.5 ? 
                   "#FFD8D8D8" : 
                   "#FF2D2D2D";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this string str) =>
            System.Convert.ToDouble(str, CultureInfo.InvariantCulture);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoXmlNode(this string str, string nodeName) =>
            $"<{nodeName}>{str}</{nodeName}>";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoRootNode(this string str) =>
            str.PackIntoXmlNode("root");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveStrokeEndings(this string str)
        {
            if (str.Length == 0)
                return str;

            // Only one line ending is removed: "a\r\n" becomes "a", but "a\n\n" becomes "a\n".
            var ch = str[str.Length - 1];

            if (ch == '\r')
                return str.Substring(0, str.Length - 1);

            if (ch != '\n')
                return str;

            if (str.Length > 1 && str[str.Length - 2] == '\r')
                return str.Substring(0, str.Length - 2);

            return str.Substring(0, str.Length - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveChar(this string str, char c) =>
            str?.Replace(c.ToString(), string.Empty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<char> CharsFrom(this string str, int index)
        {
            for (var i = index; i < str.Length; ++i)
                yield return str[i];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveSpaces(this string str) =>
            str.Replace(" ", string.Empty);

        /// <summary>
        /// string.Format with the string as the format, e.g. "a={0}".FormatWith(1) gives "a=1".
        /// </summary>
        public static string FormatWith(this string format, params object[] args) =>
            string.Format(format, args);
    }
}
