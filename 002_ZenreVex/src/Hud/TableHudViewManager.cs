/*
 * Builds a WPF overlay for one table window and keeps its content, size and position in step with
 * that table. Create builds the visual tree inside a Grid, gives the Grid to the HudBaseController
 * to show over the table handle, sizes it and subscribes to the controller's resize, move and
 * close events. Later hands either rebuild the tree (OnNewHandReceived) or update it in place
 * (OnHandUpdate). Resizes go through SetHudViewSize, which sizes and scales the Grid; moves go to
 * SetHudWindowPosition, which places the overlay window. Create must run first: the update methods
 * do nothing until IsHudCreated is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using HudBase;
using MaterialWindow = MaterialDalronexDesign.MaterialWindow;

namespace ZenreVex.Hud
{
	public class TableHudViewManager : IDisposable
	{
		/// <summary>
		/// Root element built from hudViewLogical; it lives inside parentGrid and is replaced on
		/// each new hand.
		/// </summary>
		private FrameworkElement hudView;
		/// <summary>
		/// Handle of the table this overlay follows; controller events carrying any other handle
		/// are ignored.
		/// </summary>
		public IntPtr TableHwnd;
		private global::Common.SessionAdvanced log;
		private HudData hudData;
		private HudViewLogical hudViewLogical;
		/// <summary>
		/// Returned by ShowHudBaseOnWindow; its Handle is the window moved in SetHudWindowPosition,
		/// and it is disposed in Dispose.
		/// </summary>
		public HwndSource HwndSource;
		/// <summary>
		/// Set only when a source with a non-zero handle came back; it gates both update methods
		/// and is cleared by Dispose.
		/// </summary>
		public bool IsHudCreated;
		/// <summary>
		/// Container handed to the controller; it stays across hands while hudView inside it is
		/// swapped, and SetHudViewSize sets its size and scale transform.
		/// </summary>
		private Grid parentGrid;
		public HudBaseController HudBaseController;

		/// <summary>
		/// The overlay windows are shown by the program's HudBaseController.
		/// </summary>
		public TableHudViewManager()
		{
			HudBaseController = Workflow.Get<HudBaseController>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Create(HudViewLogical hudViewLogical, HudData hudData, global::Common.SessionAdvanced log)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// Logs the game number and, when there is a dynamic message, its overall index, e.g.
			// "gamenumber=123, #5".
			log.EnterMethod("TableHudView.ctstr, gamenumber={0}{1}".FormatWith(hudData.Hand.GameNumber, hudData.DynamicMessage != null ? ", #{0}".FormatWith(hudData.DynamicMessage.IndexOverall) : null));

			if (hudViewLogical == null)
			{
				throw new ArgumentNullException("hudViewLogical");
			}

			if (hudData == null)
			{
				throw new ArgumentNullException("hudData");
			}

			// A zero handle is rejected because the overlay is attached to, sized from and
			// positioned on this window.
			if (hudData.TableHwnd == IntPtr.Zero)
			{
				throw new ArgumentNullException("TableHwnd");
			}

			this.log = log;
			TableHwnd = hudData.TableHwnd;
			this.hudData = hudData;
			this.hudViewLogical = hudViewLogical;

			#region Building Visual Tree
			parentGrid = new Grid();

			// Parent is null here, so the element is added to parentGrid explicitly on the next
			// line; no cancel callback is given for the first build.
			hudView = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);

			parentGrid.Children.Add(hudView);

			//correcting for replayer
			if (hudData.HandSource == HandSources.Replayer)
			{
				// The margin matches the shadow shift that CorrectClientAreaForReplayer removes
				// from the replayer's client area.
				hudView.Margin = new Thickness(MaterialWindow.ShadowMarginShift);
			}

			hudView.HorizontalAlignment = HorizontalAlignment.Stretch;
			hudView.VerticalAlignment = VerticalAlignment.Stretch;
			#endregion

			// The gaps are converted from DPI units to pixels; SetHudViewSize pads the Grid by one
			// gap on each side.
			this.HwndSource = HudBaseController.ShowHudBaseOnWindow(hudData.TableHwnd, parentGrid, ConfigHudGeneral.I.HudAreaGapX.FromDpiPixelsToPixels(), ConfigHudGeneral.I.HudAreaGapY.FromDpiPixelsToPixels(), false);

			if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
			{
				IsHudCreated = true;
			}

			// Called with the default false, so it also schedules the first window positioning.
			SetHudViewSize();
			// These handlers are removed again in OnTableWindowClosed and in Dispose.
			HudBaseController.WindowSizeChanged += HudWindowSizeChanged;
			HudBaseController.WindowMoved += OnTableWindowMoved;
			HudBaseController.WindowClosed += OnTableWindowClosed;

			sw.Stop();
			log.LeaveMethod("TableHudView.ctstr, {0}ms".FormatWith(sw.ElapsedMilliseconds));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
			{
				return;
			}

			Stopwatch sw = Stopwatch.StartNew();
			log.EnterMethod("TableHudView.OnNewHandReceived, gamenumber={0}".FormatWith(hudData.Hand.GameNumber));
			LogSessions.Main.IncCounter("OnNewHandReceived");

			try
			{
				// The old element is taken out first; here parentGrid is passed to BuildVisualTree
				// and no explicit Add follows.
				parentGrid.Children.Remove(hudView);

				this.hudData = hudData; // note: we use ref to hud model in ManualTreeHelper.UpdateVisualTree

				this.hudViewLogical = hudViewLogical;

				hudView = ManualTreeHelper.BuildVisualTree(parentGrid, hudViewLogical, toCancelHudUpdate);

				// Sizing again makes the new hudViewLogical receive the current table size through
				// OnTableSizeChanged.
				SetHudViewSize();

			}
			catch (Exception e)
			{
				log.LogException("in TableHudView.OnNewHandReceived, tableHwnd={0}, gamenumber={1}".FormatWith(hudData.TableHwnd, hudData.Hand.GameType), e);
			}

			sw.Stop();
			log.LeaveMethod("TableHudView.OnNewHandReceived, {0}ms".FormatWith(sw.ElapsedMilliseconds));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHandUpdate(Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
			{
				return;
			}

			Stopwatch sw = Stopwatch.StartNew();
			log.EnterMethod("TableHudView.OnHandUpdate, gameNumber={0}".FormatWith(hudData.Hand.GameNumber));
			LogSessions.Main.IncCounter("OnHandUpdate");

			try
			{
				// Refreshes the existing tree from the kept hudViewLogical instead of rebuilding
				// it.
				ManualTreeHelper.UpdateVisualTree(hudViewLogical, toCancelHudUpdate);
			}
			catch (Exception e)
			{
				log.LogException("in TableHudView.OnHandUpdate, tableHwnd={0}, gamenumber={1}".FormatWith(TableHwnd, hudData.Hand.GameNumber), e);
			}

			sw.Stop();
			log.LeaveMethod("TableHudView.OnHandUpdate, {0}ms".FormatWith(sw.ElapsedMilliseconds));
		}

		/// <summary>
		/// Tries to get current table window code and sets inner parsing hud window (HudBaseWindow) bounds so that they are matching
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetHudViewSize(bool calledFromUiThread = false)
		{
			// When no scaling is needed, nothing is done: neither the Grid size nor the window
			// position changes.
			if (HudScaleHelper.IsHudScalingNeeded)
			{
				try
				{
					Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
					log.LogObjectValue("tableWindowArea", tableWindowArea);

					if (!tableWindowArea.HasValue)
					{
						return;
					}

					if (hudData.HandSource == HandSources.Replayer)
					{
						// correcting for replayer window
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);
					}

					// With scaling on, the Grid keeps the base table size plus a gap on each side
					// and the ScaleTransform below stretches it; e.g. base width 800, table width
					// 1200, gap 10 gives Grid width 820 and scaleX 1.5. With scaling off, the real
					// client width is used.
					parentGrid.Width = (ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize.Width : tableWindowArea.Value.Width) + 2 * ConfigHudGeneral.I.HudAreaGapX;
					parentGrid.Height = (ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize.Height : tableWindowArea.Value.Height) + 2 * ConfigHudGeneral.I.HudAreaGapY;

					if (ConfigHudGeneral.I.EnableHudScaling)
					{
						double scaleX = tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width;
						double scaleY = tableWindowArea.Value.Height / HudScaleHelper.BaseTableSize.Height;
						parentGrid.LayoutTransform = new ScaleTransform(scaleX, scaleY);

						HudScaleHelper.LogCurrentScaleFactor(log);
					}

					// HudWindowSizeChanged passes true, so a resize does not schedule a reposition
					// from here.
					if (!calledFromUiThread)
					{
						// move the window with a delay (should be here, should not be inside of HandleTableSizeChanged)
						DispatcherHelper.InvokeIfNotSTA(() => SetHudWindowPosition(), DispatcherPriority.Send);
					}

					// The logical view is told the real, unscaled client size.
					hudViewLogical.OnTableSizeChanged(new Size(tableWindowArea.Value.Width, tableWindowArea.Value.Height));
				}
				catch (ArgumentException e) // it is possible that targetHwnd { get; } = HWND 0x000000000005005C does not refer to a window.
				{
					// Only ArgumentException is caught and logged as a warning; other exceptions
					// reach the caller.
					log.LogExceptionUnique("in TableHudController.SetHudViewSize", e, level: Level.Warning);
				}
			}
		}

		/// <summary>
		/// Tries to get current table window code and sets external frameless window (HudBaseController) bounds so that they are matching
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetHudWindowPosition()
		{
			try
			{
				Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);

				if (tableWindowArea.HasValue)
				{
					// at last we should correct window position for replayer window before moving our Grid.
					if (hudData.HandSource == HandSources.Replayer)
					{
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);
					}

					// The gap is multiplied by the same factor the Grid's transform applies, so
					// the window edge stays on the Grid's padded edge.
					double widthScale = HudScaleHelper.IsHudScalingNeeded ? tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width : 1;
					double heightScale = HudScaleHelper.IsHudScalingNeeded ? tableWindowArea.Value.Height / HudScaleHelper.BaseTableSize.Height : 1;

					// E.g. client left 100, width 1200, base width 800 (scale 1.5), gap 10: x =
					// 100 - 15 = 85 and width = 1200 + 30 = 1230; each value is truncated to int
					// before the DPI conversion.
					WinApiHelper.MoveWindow(
						HwndSource.Handle,
						((int)(tableWindowArea.Value.Left - widthScale * ConfigHudGeneral.I.HudAreaGapX)).FromDpiPixelsToPixels(),
						((int)(tableWindowArea.Value.Top - heightScale * ConfigHudGeneral.I.HudAreaGapY)).FromDpiPixelsToPixels(),
						((int)(tableWindowArea.Value.Width + 2 * widthScale * ConfigHudGeneral.I.HudAreaGapX)).FromDpiPixelsToPixels(),
						((int)(tableWindowArea.Value.Height + 2 * heightScale * ConfigHudGeneral.I.HudAreaGapY)).FromDpiPixelsToPixels(), true);
				}
			}
			catch (ArgumentException e) // it is possible that targetHwnd { get; } = HWND 0x000000000005005C does not refer to a window.
			{
				log.LogExceptionUnique("in TableHudController.SetHudViewSize", e, level: Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect CorrectClientAreaForReplayer(Rect replayerClientArea)
		{
			// E.g. area (0, 0, 1000, 800) with a shift of 10 gives (10, 40, 980, 730): a shift on
			// each side plus 30 taken off the top.
			return new Rect
			{
				X = replayerClientArea.X + MaterialWindow.ShadowMarginShift,
				Y = replayerClientArea.Y + MaterialWindow.ShadowMarginShift + 30,	// toolbar height added
				Width = replayerClientArea.Width - 2 * MaterialWindow.ShadowMarginShift,
				Height = replayerClientArea.Height - 2 * MaterialWindow.ShadowMarginShift - 30 // toolbar height subtracted
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTableWindowMoved(IntPtr tableHwnd)
		{
			if (tableHwnd != TableHwnd)
				return;

			log.LogVerbose($"Table {tableHwnd} moved");

			// Moves only reposition the window, at Normal priority, while the reposition scheduled
			// from SetHudViewSize uses Send.
			DispatcherHelper.InvokeIfNotSTA(() => SetHudWindowPosition(), DispatcherPriority.Normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HudWindowSizeChanged(IntPtr tableHwnd)
		{
			if (tableHwnd != TableHwnd)
				return;

			log.LogVerbose($"Table {tableHwnd} resized");

			// Passes true so that SetHudViewSize does not schedule a second reposition.
			DispatcherHelper.InvokeIfNotSTA(() => SetHudViewSize(true), DispatcherPriority.Normal);
		}

		// called when table window is closed
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTableWindowClosed(IntPtr tableHwnd)
		{
			if (tableHwnd != TableHwnd)
				return;

			log.LogVerbose($"Table {tableHwnd} closed");

			// unsubscribe resizing function
			this.HudBaseController.WindowSizeChanged -= HudWindowSizeChanged;

			// unsubscribe common functions
			this.HudBaseController.WindowMoved -= OnTableWindowMoved;
			this.HudBaseController.WindowClosed -= OnTableWindowClosed;
		}

		#region IDisposable

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Cleared first so that update calls arriving after disposal return early.
			IsHudCreated = false;
			if (HudBaseController != null)
			{
				HudBaseController.WindowSizeChanged -= HudWindowSizeChanged;
				HudBaseController.WindowMoved -= OnTableWindowMoved;
				HudBaseController.WindowClosed -= OnTableWindowClosed;
			}
			HwndSource?.Dispose();
			hudView = null;
			hudViewLogical = null;
			hudData = null;
		}
		#endregion
	}
}
