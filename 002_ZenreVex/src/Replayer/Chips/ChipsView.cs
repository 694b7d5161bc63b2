/*
 * Renders chip heaps as a horizontal row of bottom-aligned canvases, rebuilding every child
 * whenever ChipWidth or Chips is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Draws chip heaps side by side; each heap is its chips' images stacked upwards, a chip
    /// drawn ChipWidth wide and each next one a tenth of that higher.
    /// </summary>
    public class ChipsView : StackPanel
    {
        /// <summary>
        /// Setting either property rebuilds the view. Changing the list in place does not, because
        /// the callback fires only when a new value is set.
        /// </summary>
        public static readonly DependencyProperty ChipWidthProperty = DependencyProperty.Register(
            nameof(ChipWidth), typeof(double), typeof(ChipsView), new PropertyMetadata(20d, (d, e) => ((ChipsView)d).Rebuild()));

        public static readonly DependencyProperty ChipsProperty = DependencyProperty.Register(
            nameof(Chips), typeof(List<List<ReplayerChip>>), typeof(ChipsView), new PropertyMetadata(null, (d, e) => ((ChipsView)d).Rebuild()));

        public ChipsView()
        {
            Orientation = Orientation.Horizontal;
            VerticalAlignment = VerticalAlignment.Bottom;
        }

        public double ChipWidth
        {
            get => (double)GetValue(ChipWidthProperty);
            set => SetValue(ChipWidthProperty, value);
        }

        public List<List<ReplayerChip>> Chips
        {
            get => (List<List<ReplayerChip>>)GetValue(ChipsProperty);
            set => SetValue(ChipsProperty, value);
        }

        private void Rebuild()
        {
            Children.Clear();
            if (Chips == null)
                return;

            // With ChipWidth 20 the step is 2, so a heap of 5 gets a canvas 20 + 2 * 4 = 28 high,
            // and the top chip's image starts 8 above the bottom.
            double step = ChipWidth / 10;
            foreach (var heap in Chips)
            {
                var canvas = new Canvas { Width = ChipWidth, Height = ChipWidth + step * Math.Max(0, heap.Count - 1), VerticalAlignment = VerticalAlignment.Bottom };
                for (int i = 0; i < heap.Count; i++)
                {
                    // A chip without an existing image file is skipped but keeps its slot, leaving
                    // a gap that still counts in the canvas height.
                    if (string.IsNullOrEmpty(heap[i].FileName) || !File.Exists(heap[i].FileName))
                        continue;
                    var image = new Image { Width = ChipWidth, Height = ChipWidth, Source = new BitmapImage(new Uri(heap[i].FileName)) };
                    Canvas.SetBottom(image, i * step);
                    canvas.Children.Add(image);
                }
                Children.Add(canvas);
            }
        }
    }
}
