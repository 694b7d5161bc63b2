/*
 * Grid that draws a preflop diagram in the editor at the size given by SizeId. Each change of
 * SizeId, and initialization, rebuilds it. Background, edge length and an optional foreground
 * rectangle come from the size, and PreflopDiagramHelper adds the adorners. The grid is also
 * marked as a drag-and-drop target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewEditor : Grid
	{
		public static readonly DependencyProperty SizeIdProperty = DependencyProperty.Register(
			nameof(SizeId),
			typeof(int),
			typeof(PreflopDiagramViewEditor),
			new PropertyMetadata(6, OnSizePropertyChanged));
		
		public int SizeId
		{
			get => (int)GetValue(SizeIdProperty);
			set => SetValue(SizeIdProperty, value);
		}

		public void ReloadData()
		{
			// Clearing first keeps repeated reloads from stacking old rectangles and adorners.
			Children.Clear();

			var ps = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(SizeId);

			Background = PreflopDiagramBrushProvider.GetBackgroundBrush(SizeId);
			Width = ps.Edge;
			Height = ps.Edge;

			var foregroundBrush = PreflopDiagramBrushProvider.GetForegroundBrush(SizeId);

			if (foregroundBrush != null)
			{
				this.Add(new Rectangle
				{
					Fill = foregroundBrush
				}, 0, 0, 0d, 14, 14);
			}

			PreflopDiagramHelper.SetAdorners(this, ps);
		}

		private static void OnSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as PreflopDiagramViewEditor).ReloadData();
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			DragDropController.SetIsDropTarget(this, true);

			ReloadData();
		}
	}
}
