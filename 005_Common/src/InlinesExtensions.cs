/*
 * Appends a Run or a LineBreak to a WPF InlineCollection; AddRun returns the new Run so it can be
 * styled further, while AddLinebreak returns the collection for chaining.
 */
using System.Windows.Documents;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class InlinesExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Run AddRun(this InlineCollection col, string text)
        {
            var res = new Run(text);
            col.Add(res);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InlineCollection AddLinebreak(this InlineCollection col)
        {
            col.Add(new LineBreak());
            return col;
        }
    }
}
