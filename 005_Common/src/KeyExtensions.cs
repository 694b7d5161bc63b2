/*
 * Classifies WPF Key values for keyboard handling: IsText tells whether a key types a character
 * (letters, digits, numpad digits, OEM punctuation and numpad operators), IsArrow picks out the
 * four arrow keys, and ToChar maps letters and top-row digits to characters.
 */
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class KeyExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsText(this Key key)
        {
            // Letters, top-row digits and numpad digits are matched as contiguous ranges of the
            // Key enum; the remaining checks are single OEM and numpad operator keys.
            return key >= Key.A && key <= Key.Z ||
                   key >= Key.D0 && key <= Key.D9 ||
                   key >= Key.NumPad0 && key <= Key.NumPad9 ||
                   key == Key.Oem2 ||
                   key == Key.Oem7 ||
                   key == Key.OemPlus ||
                   key == Key.Oem4 ||
                   key == Key.Oem6 ||
                   key == Key.OemMinus ||
                   key == Key.OemComma ||
                   key == Key.OemMinus ||
                   key == Key.OemPlus ||
                   key == Key.OemPeriod ||
                   key == Key.Oem102 ||
                   key == Key.Oem1 ||
                   key == Key.Oem7 ||
                   key == Key.DeadCharProcessed ||
                   key == Key.Decimal ||
                   key == Key.Add ||
                   key == Key.Subtract ||
                   key == Key.Multiply ||
                   key == Key.Divide;
        }

        /// <summary>
        /// Maps by offset from the start of the range: Key.C is two after Key.A, giving 'a' + 2 =
        /// 'c', and Key.D7 gives '7'; letters always come out lowercase, and any other key,
        /// including numpad digits, returns '\0'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static char ToChar(this Key key)
        {
            char c;
            if (key >= Key.A && key <= Key.Z)
            {
                c = (char) ('a' + ((int) key - (int) Key.A));
            }
            else if (key >= Key.D0 && key <= Key.D9)
            {
                c = (char) ('0' + ((int) key - (int) Key.D0));
            }
            else
                c = '\0';
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsArrow(this Key key)
        {
            return key == Key.Right || key == Key.Up || key == Key.Left || key == Key.Down;
        }
    }
}
