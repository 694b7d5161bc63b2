/*
 * Builds the WPF content for one cell of a preflop diagram, filled with a raise colour, a call
 * colour, or both. GetRootView makes an empty Grid the size of the cell, and PopulateRootView then
 * fills that same element according to the cell flags. When the diagram's ShowHandsCounts is set,
 * PopulateRootView also adds hand counts built by CreateCountText. PopulateRootView casts the
 * element to Panel or Grid, so it expects the element from GetRootView.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace ZenreVex.DataView
{
  public class PreflopDiagramCellViewLogical : FrameworkElementLogical
  {
    private readonly PreflopDiagramSize diagramSize;
    private const string redColorName = "Red";
    private const string pinkColorName = "Pink";
    private List<int> raiseHands;
    private List<int> callHands;
    private NicknameRoom player;
    public bool IsDoubleCell;
    public bool IsRaiseOnlyCell;
    public bool IsCallOnlyCell;
    public string CallColor;
    public string RaiseColor;
    private double cellSize;
    public string CallOppsBrush;
    public string RaiseOppsBrush;
    public double OppsFontSize;
    public string CallOppsString;
    public string RaiseOppsString;
    public double RaiseOppsFontSize;
    public double CallOppsFontSize;

    public List<int> RaiseHands
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return raiseHands;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        raiseHands = value;
      }
    }

    public List<int> CallHands
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return callHands;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        callHands = value;
      }
    }

    public NicknameRoom Player
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return player;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        player = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FrameworkElement GetRootView()
    {
      // A double cell clips to its bounds so the count ellipse, which is pushed past the corner by
      // a negative margin, is trimmed to the cell square.
      if (IsDoubleCell)
        return new Grid
        {
          Width = cellSize,
          Height = cellSize,
          ClipToBounds = true
        };
      return new Grid
      {
        Width = cellSize,
        Height = cellSize
      };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PopulateRootView(FrameworkElement rootView)
    {
      Panel panel;
      Grid grid;
      Brush brush;
      double num;
      panel = (Panel) rootView;
      // The raise-only branch wins if both single-colour flags are set. If neither flag is set,
      // the mixed two-colour branch runs, whether or not IsDoubleCell is true.
      if (IsRaiseOnlyCell)
      {
        panel.Children.Add((UIElement) new Rectangle()
        {
          Fill = RaiseColor.ToBrush(),
          StrokeThickness = 0.0,
          Width = cellSize,
          Height = cellSize
        });
        if (diagramSize.ShowHandsCounts)
          panel.Children.Add((UIElement) CreateCountText(RaiseHands.Count, RaiseColor));
      }
      else if (IsCallOnlyCell)
      {
        panel.Children.Add((UIElement) new Rectangle()
        {
          Fill = CallColor.ToBrush(),
          StrokeThickness = 0.0,
          Width = cellSize,
          Height = cellSize
        });
        if (diagramSize.ShowHandsCounts)
          panel.Children.Add((UIElement) CreateCountText(CallHands.Count, CallColor));
      }
      else
      {
        // This cast holds only because GetRootView always returns a Grid. The two columns let the
        // triangles and the count ellipse be placed by grid position.
        grid = (Grid) panel;
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        brush = CallColor.ToBrush();
        // Both triangles take one thirteenth of the diagram edge and the same span. The raise
        // triangle points down and the call triangle points up, so they fill the cell together.
        panel.Children.Add((PrimitivesHelper.CreateTriangleDown(this.diagramSize.Edge / 13.0, RaiseColor.ToBrush())).SetGridSpan(2, 1));
        panel.Children.Add((PrimitivesHelper.CreateTriangleUp(this.diagramSize.Edge / 13.0, brush)).SetGridSpan(2, 1));
        if (this.diagramSize.ShowHandsCounts)
        {
          // The ellipse behind the call count is 60% of the cell size, for example 24 for a
          // 40-unit cell, so it is slightly larger than half a cell.
          num = this.cellSize / 2.0 * 1.2;
          panel.Children.Add(new Ellipse()
          {
            Width = num,
            Height = num,
            Fill = brush,
            StrokeThickness = 0.0,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Bottom,
            Margin = new Thickness(-2.0, 0.0, 0.0, -2.0)
          }.SetRowAndColumn(1, 0));
          // The raise count keeps the default grid position, while the call count goes to the
          // ellipse's position so it sits on the call-coloured circle.
          panel.Children.Add((UIElement) this.CreateCountText(this.RaiseHands.Count, this.RaiseColor));
          panel.Children.Add(this.CreateCountText(this.CallHands.Count, this.CallColor).SetRowAndColumn(1, 0));
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TextBlock CreateCountText(int count, string color)
    {
      // The text colour comes from the background colour's contrast brush so the count stays
      // readable. Invariant culture keeps the digits the same under every locale.
      return new TextBlock
      {
        FontSize = 11.0,
        VerticalAlignment = VerticalAlignment.Bottom,
        HorizontalAlignment = HorizontalAlignment.Center,
        Margin = new Thickness(0.0, 0.0, 0.0, 3.0),
        FontFamily = FontProvider.Arial,
        Foreground = color.ToContrastBrush(),
        Text = count.ToString((IFormatProvider) CultureInfo.InvariantCulture)
      };
    }
  }
}
