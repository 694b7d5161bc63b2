/*
 * Turns a stats table cell with fixed text into a TextBlockLogical, copying its text, alignment
 * and font. When the cell depends on a statistic and has colour ranges, it recolours the text by
 * that statistic's value. The text is laid out with a line height equal to the font size.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table cell with fixed text, coloured by the colour ranges of the statistic it
    /// depends on (the view data carries that statistic).
    /// </summary>
    public class TextCellContentViewLogical : TextBlockLogical
    {
        private readonly TextCellContent content;

        public TextCellContentViewLogical(TextCellContent content, StatisticsViewData data, StatisticsViewContext context)
        {
            this.content = content;
            Text = content.Text;
            // The foreground set below goes on the result of Clone, not on the content's own
            // options or on FontOptions.Default.
            FontOptions = (content.TemplatableFontOptions?.Value ?? FontOptions.Default).Clone();
            HorizontalAlignment = content.HorizontalAlignment;
            VerticalAlignment = content.VerticalAlignment;

            if (content.ColorRangesDependancyId != 0 && content.ColorRanges != null && content.ColorRanges.Count > 0)
                FontOptions.Foreground = ColorRangesHelper.GetColor(content.ColorRanges, data.StatData?.StatValueDouble()) ?? FontOptions.Foreground;
        }

        public override FrameworkElement GetRootView()
        {
            var textBlock = (TextBlock)base.GetRootView();
            // BlockLineHeight with LineHeight set to the font size makes every line exactly the
            // font size tall.
            textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            textBlock.LineHeight = textBlock.FontSize;
            return textBlock;
        }
    }
}
