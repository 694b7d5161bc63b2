/*
 * Fluent helpers that apply font settings (size, foreground, weight, underline) to TextBlocks and
 * Runs, and build text elements from strings. Each method returns the instance it was given, so
 * calls can be chained. Brushes come either from a BrushCache, falling back to BrushCache.Default,
 * or from ToBrush on the stored foreground.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Common
{
	public static class TextBlockExtensions
	{
		public static TextBlock WithFontOptions(this TextBlock tb, FontOptions font, BrushCache brushCache = null)
		{
			tb.FontSize = font.FontSize;
			// With no cache given, BrushCache.Default supplies the brush, so the element always
			// gets a cached brush.
			tb.Foreground = brushCache == null
				? BrushCache.Default.GetBrush(font.Foreground)
				: brushCache.GetBrush(font.Foreground);
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// Decorations are cleared when the text is not underlined, so reapplying options to a
			// reused element removes an earlier underline. The weight is reset to Normal in the
			// same way.
			if (font.IsUnderlined)
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = null;

			return tb;
		}

		public static Run WithFontOptions(this Run run, FontOptions font, BrushCache brushCache = null)
		{
			run.FontSize = font.FontSize;
			run.Foreground = brushCache == null
				? BrushCache.Default.GetBrush(font.Foreground)
				: brushCache.GetBrush(font.Foreground);
			run.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (font.IsUnderlined)
				run.TextDecorations = TextDecorations.Underline;
			else
				run.TextDecorations = null;

			return run;
		}
		
		public static TextBlock WithFontOptions(this TextBlock tb, FontOptionsViewModel font)
		{
			tb.FontSize = font.FontSize;
			tb.Foreground = font.Foreground.ToBrush();
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (font.IsUnderlined)
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = null;

			return tb;
		}

		/// <summary>
		/// A call like run.WithFontOptions(font) with one argument resolves here and not to the
		/// cached overload, because C# prefers a candidate that needs no default arguments. ToRun
		/// passes brushCache explicitly, so it always uses the cached overload.
		/// </summary>
		public static Run WithFontOptions(this Run run, FontOptions font)
		{
			run.FontSize = font.FontSize;
			run.Foreground = font.Foreground.ToBrush();
			run.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (font.IsUnderlined)
				run.TextDecorations = TextDecorations.Underline;
			else
				run.TextDecorations = null;

			return run;
		}

		public static Run WithForegroundOpacity(this Run run, double opacity)
		{
			// When opacity is about 1 the run is left unchanged. Otherwise the brush is rebuilt
			// from its string form through ToBrush with the opacity; a null foreground is left as
			// it is.
			if (!opacity.IsAlmostEqual(1))
			{
				if (run.Foreground != null)
				{
					run.Foreground = run.Foreground.ToString().ToBrush(opacity);
				}
			}

			return run;
		}

		public static TextBlock ToTextBlock(this string str, FontOptions fontOptions, BrushCache brushCache = null)
		{
			return new TextBlock { Text = str }.WithFontOptions(fontOptions, brushCache);
		}

		public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
		{
			// Inlines are appended after any existing ones, in argument order.
			inlines.ForEach(x => textBlock.Inlines.Add(x));
			return textBlock;
		}

		public static Run ToRun(this string str, FontOptions fontOptions, BrushCache brushCache = null)
		{
			return new Run { Text = str }.WithFontOptions(fontOptions, brushCache);
		}
	}
}
