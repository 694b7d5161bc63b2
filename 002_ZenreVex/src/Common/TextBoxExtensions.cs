/*
 * Applies font settings to a TextBox from either a FontOptions or a FontOptionsViewModel, using
 * the same steps for both.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	public static class TextBoxExtensions
	{
		public static void SetFontOptions(this TextBox tb, FontOptions font)
		{
			tb.FontSize = font.FontSize;
			tb.Foreground = font.Foreground.ToBrush();
			// The caret brush is assigned after the foreground, so it takes the new text colour
			// and the caret stays visible against the background.
			tb.CaretBrush = tb.Foreground;
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// The underline is cleared when it is not set, so reapplying options removes an
			// earlier one.
			if (font.IsUnderlined)
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = null;
		}
		public static void SetFontOptions(this TextBox tb, FontOptionsViewModel font)
		{
			tb.FontSize = font.FontSize;
			tb.Foreground = font.Foreground.ToBrush();
			tb.CaretBrush = tb.Foreground;
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (font.IsUnderlined)
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = null;
		}
	}
}
