/*
 * Draws dots for one highlighted point on up to four win-graph series: net won, all-in EV, won at
 * showdown and won without showdown. A boolean dependency property for each series turns its dot
 * on or off, and each defaults to true. The point and these flags are registered with
 * AffectsRender, so changing any of them re-renders the element. Each dot uses the point's X and
 * one series value, both scaled by the element's rendered width and height.
 */
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
	public class WinGraphHighlightedPoints : FrameworkElement
	{
		/// <summary>
		/// When this is null, OnRender draws nothing.
		/// </summary>
		public static readonly DependencyProperty HighlightedPointProperty;

		/// <summary>
		/// Registered with plain PropertyMetadata rather than AffectsRender. Changing only this
		/// brush does not itself trigger a re-render, so the new brush shows at the next render
		/// caused by something else.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty;

		public static readonly DependencyProperty IsNetWonVisibleProperty,
			IsAllinEvVisibleProperty,
			IsWonAtSdVisibleProperty,
			IsWonWithoutSdVisibleProperty;

		public WinGraphPoint? HighlightedPoint
		{
			get { return (WinGraphPoint?)GetValue(HighlightedPointProperty); }
			set { SetValue(HighlightedPointProperty, value); }
		}

		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		public bool IsNetWonVisible
		{
			get { return (bool)GetValue(IsNetWonVisibleProperty); }
			set { SetValue(IsNetWonVisibleProperty, value); }
		}

		public bool IsAllinEvVisible
		{
			get { return (bool)GetValue(IsAllinEvVisibleProperty); }
			set { SetValue(IsAllinEvVisibleProperty, value); }
		}

		public bool IsWonAtSdVisible
		{
			get { return (bool)GetValue(IsWonAtSdVisibleProperty); }
			set { SetValue(IsWonAtSdVisibleProperty, value); }
		}

		public bool IsWonWithoutSdVisible
		{
			get { return (bool)GetValue(IsWonWithoutSdVisibleProperty); }
			set { SetValue(IsWonWithoutSdVisibleProperty, value); }
		}

		/// <summary>
		/// Registration happens once per type, before any instance exists, so every property is
		/// ready when XAML first sets it.
		/// </summary>
		static WinGraphHighlightedPoints()
		{
			HighlightedPointProperty = DependencyProperty.Register("HighlightedPoint", typeof(WinGraphPoint?),
				typeof(WinGraphHighlightedPoints), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

			ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush),
				typeof(WinGraphHighlightedPoints), new PropertyMetadata(null));
			IsNetWonVisibleProperty = DependencyProperty.Register("IsNetWonVisible", typeof(bool),
				typeof(WinGraphHighlightedPoints), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
			IsAllinEvVisibleProperty = DependencyProperty.Register("IsAllinEvVisible", typeof(bool),
				typeof(WinGraphHighlightedPoints), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
			IsWonAtSdVisibleProperty = DependencyProperty.Register("IsWonAtSdVisible", typeof(bool),
				typeof(WinGraphHighlightedPoints), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
			IsWonWithoutSdVisibleProperty = DependencyProperty.Register("IsWonWithoutSdVisible", typeof(bool),
				typeof(WinGraphHighlightedPoints), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// With no highlighted point the element stays empty.
			if (!HighlightedPoint.HasValue) return;

			if (IsNetWonVisible)
			{
				// A radius of 2.5 in both directions gives a 5-unit circle. It is filled with
				// Foreground and has no outline pen.
				drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWon).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);
			}
			if (IsAllinEvVisible)
			{
				// The same X is used for all four dots, so they stack vertically at one horizontal
				// position. Only the Y value differs, taken from each series.
				drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AllinEv).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);
			}
			if (IsWonAtSdVisible)
			{
				drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);
			}
			if (IsWonWithoutSdVisible)
			{
				// The dots are drawn in this order, so where two positions overlap the later
				// series covers the earlier one.
				drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);
			}
		}
	}
}
