using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A grid whose rows are stacked independently: the children of a row are put one after
    /// another in column order at their own width, so columns do not line up across rows and
    /// empty cells take no room. Each row is as high as its highest child.
    /// </summary>
    public class StackingGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
            double width = 0, height = 0;
            foreach (List<UIElement> row in GetRows())
            {
                double rowWidth = 0, rowHeight = 0;
                foreach (UIElement child in row)
                {
                    child.Measure(infinite);
                    rowWidth += child.DesiredSize.Width;
                    rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
                }

                width = Math.Max(width, rowWidth);
                height += rowHeight;
            }

            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double top = 0;
            foreach (List<UIElement> row in GetRows())
            {
                double left = 0;
                double rowHeight = row.Count == 0 ? 0 : row.Max(x => x.DesiredSize.Height);
                foreach (UIElement child in row)
                {
                    child.Arrange(new Rect(left, top, child.DesiredSize.Width, rowHeight));
                    left += child.DesiredSize.Width;
                }

                top += rowHeight;
            }

            return arrangeSize;
        }

        private IEnumerable<List<UIElement>> GetRows()
        {
            return InternalChildren.Cast<UIElement>()
                .Where(x => x.Visibility != Visibility.Collapsed)
                .GroupBy(GetRow)
                .OrderBy(x => x.Key)
                .Select(x => x.OrderBy(GetColumn).ToList());
        }
    }
}
