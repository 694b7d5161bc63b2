/*
 * Draws a live preview of a preflop chart on a 13 by 13 grid, using fixed sample call and raise
 * counts that each instance builds once. Once initialised, the control sizes itself to the chosen
 * chart edge and waits for a data context. From then on, a change to the view model, to either
 * colour range list, or to a range's properties or picked colour starts a full Redraw. Redraw
 * turns the counts into average weights and per-cell render data, then replaces its children with
 * the rendered chart and an overlay rectangle. All instances share one static brush cache.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Shapes;
using System.Linq;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramPreviewView : SimpleGrid
    {
	    /// <summary>
	    /// Reads and casts the DataContext again on every access, so Redraw and the handlers need
	    /// it to be this view model type.
	    /// </summary>
	    private ConfigPreflopDiagramViewModel vm => DataContext.Cast<ConfigPreflopDiagramViewModel>();

        /// <summary>
        /// Chosen once in the constructor; it sets the control's edge, the brushes and the cell
        /// size.
        /// </summary>
        private PreflopDiagramSize diagramSize;

        /// <summary>
        /// Shared by every instance; the static constructor creates it, and each rendered chart
        /// receives it.
        /// </summary>
        public static BrushCache PreflopDiagramBrushCache;

        /// <summary>
        /// Rebuilt on each Redraw; it holds only cells whose call or raise count is above zero.
        /// </summary>
        private List<PreflopDiagramCellRenderData> Cells;

        /// <summary>
        /// Sample counts indexed [row][column]; they are filled in the constructor and not written
        /// anywhere else.
        /// </summary>
        private int[][] callCounts;
        private int[][] raiseCounts;

        /// <summary>
        /// Both flags default to true and register no change callback, so a new value shows only at
        /// the next Redraw.
        /// </summary>
        public static readonly DependencyProperty IsDoubleDiagramProperty = DependencyProperty.Register("IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));
        public static readonly DependencyProperty IsRaiseDiagramProperty = DependencyProperty.Register("IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

        public bool IsDoubleDiagram
        {
            get
            {
	            return (bool)GetValue(IsDoubleDiagramProperty);
            }
            set
            {
                SetValue(IsDoubleDiagramProperty, value);
            }
        }

        public bool IsRaiseDiagram
        {
            get
            {
	            return (bool)GetValue(IsRaiseDiagramProperty);
            }
            set
            {
                SetValue(IsRaiseDiagramProperty, value);
            }
        }

        /// <summary>
        /// A sample chart at the size last chosen for a new chart: the strongest hands (top left)
        /// are raised and called most, so cells from below to above the average, and thus every
        /// colour range, show.
        /// </summary>
        public ConfigPreflopDiagramPreviewView()
        {
	        // Falls back to the first allowed size when the last created size id maps to none.
	        diagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId) ?? PreflopDiagramAllowedSizes.Sizes.First();
	        Cells = new List<PreflopDiagramCellRenderData>();
	        raiseCounts = new int[13][];
	        callCounts = new int[13][];
	        for (int y = 0; y < 13; y++)
	        {
		        raiseCounts[y] = new int[13];
		        callCounts[y] = new int[13];
		        for (int x = 0; x < 13; x++)
		        {
			        // The raise count drops by one per step right or down: 10 at [0][0], 3 at
			        // [4][3], and zero once x + y reaches 10.
			        raiseCounts[y][x] = Math.Max(0, 10 - x - y);
			        // The call count peaks in column 3 and is reduced by half the raise count with
			        // integer division: at [0][0] it is 14 - 3 - 0 = 11, minus 10 / 2, giving 6;
			        // at [0][3] it is 14 minus 7 / 2, giving 11.
			        callCounts[y][x] = Math.Max(0, 14 - Math.Abs(x - 3) - y) - raiseCounts[y][x] / 2;
		        }
	        }
        }

        protected override void OnInitialized(EventArgs e)
        {
	        base.OnInitialized(e);
	        // Redraw runs only from DataContextChanged and the handlers subscribed there, so
	        // nothing is drawn until a data context arrives after this point.
	        DataContextChanged += OnDataContextChanged;
	        // The control is a square whose side is the chart edge.
	        Width = diagramSize.Edge;
	        Height = diagramSize.Edge;
	        Background = PreflopDiagramBrushProvider.GetBackgroundBrush(diagramSize.Id);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
	        Redraw();
	        vm.PropertyChanged += OnViewModelPropertyChanged;
	        // Hooks every range already in either list; the collection handlers hook ranges added
	        // later.
	        vm.CallColorRanges.Items.Union(vm.RaiseColorRanges.Items).ForEach(SubscribeColorRange);
	        vm.CallColorRanges.Items.CollectionChanged += OnCallColorRangesChanged;
	        vm.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesChanged;
        }

        /// <summary>
        /// Each range feeds Redraw from three sources: its own properties, its inner range's
        /// properties and a newly picked colour.
        /// </summary>
        private void SubscribeColorRange(ColorRangeViewModel colorRange)
        {
	        colorRange.PropertyChanged += OnColorRangePropertyChanged;
	        colorRange.Range.PropertyChanged += OnRangePropertyChanged;
	        colorRange.ColorPicker.SelectedColorChanged += OnColorPicked;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
	        Redraw();
        }

        private void OnCallColorRangesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
	        Redraw();
	        // NewItems is null for changes that add nothing, such as a removal or a reset, so only
	        // added ranges get hooked.
	        if (args.NewItems != null)
		        foreach (object item in args.NewItems)
			        SubscribeColorRange(item.Cast<ColorRangeViewModel>());
        }

        private void OnRaiseColorRangesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
	        Redraw();
	        if (args.NewItems != null)
		        foreach (object item in args.NewItems)
			        SubscribeColorRange(item.Cast<ColorRangeViewModel>());
        }

        private void OnColorRangePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
	        Redraw();
        }

        private void OnRangePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
	        Redraw();
        }

        private void OnColorPicked(string color)
        {
	        Redraw();
        }

        private void Redraw()
        {
	        // The view model's current settings as a model, passed unchanged into every cell's
	        // render data.
	        ConfigPreflopDiagram model = vm.GetModel();
	        // Both lists are emptied first, so each Redraw builds from scratch instead of stacking
	        // layers.
	        Children.Clear();
	        Cells.Clear();
	        int raiseCellCount = 0;
	        int callCellCount = 0;
	        double raiseWeightSum = 0;
	        double callWeightSum = 0;
	        // Counts are read as [y][x]; each weight is that of the cell id y * 13 + x, as in the loop below.
	        for (int y = 0; y < 13; y++)
	        {
		        for (int x = 0; x < 13; x++)
		        {
			        int callCount = callCounts[y][x];
			        int raiseCount = raiseCounts[y][x];
			        if (callCount > 0)
			        {
				        // Each cell adds its count divided by its cell weight; the sum is later
				        // divided by the number of cells with a non-zero count.
				        callWeightSum += ((double) callCount / PreflopDiagramHelper.GetCellWeight(13 * y + x));
				        callCellCount++;
			        }

			        if (raiseCount > 0)
			        {
				        raiseWeightSum += ((double) raiseCount / PreflopDiagramHelper.GetCellWeight(13 * y + x));
				        raiseCellCount++;
			        }
		        }
	        }

	        // Only non-zero cells are averaged; with the sample counts both divisors are above
	        // zero, since [0][0] has raise 10 and call 6.
	        double raiseAverageWeight = raiseWeightSum / raiseCellCount;
	        double callAverageWeight = callWeightSum / callCellCount;

	        for (int row = 0; row < 13; row++)
	        {
		        for (int column = 0; column < 13; column++)
		        {
			        int callCount = callCounts[row][column];
			        int raiseCount = raiseCounts[row][column];
			        List<int> callCards = new List<int>();
			        List<int> raiseCards = new List<int>();
			        // The lists hold 0 to count - 1, so each list's length equals that cell's
			        // sample count.
			        for (int i = 0; i < callCount; i++)
			        {
				        callCards.Add(i);
			        }

			        for (int j = 0; j < raiseCount; j++)
			        {
				        raiseCards.Add(j);
			        }

			        // A cell with neither calls nor raises gets no render data.
			        if (callCount > 0 || raiseCount > 0)
			        {
				        // The id row * 13 + column runs from 0 to 168, so it fits in a byte, and
				        // it matches the id used for the weights above.
				        Cells.Add(new PreflopDiagramCellRenderData(
					        (byte) (row * 13 + column),
					        callCards,
					        raiseCards,
					        raiseAverageWeight,
					        callAverageWeight,
					        IsRaiseDiagram,
					        default(NicknameRoom),
					        IsDoubleDiagram,
					        diagramSize,
					        model));
			        }
		        }
	        }

	        // Each cell is Edge / 13 wide, as the grid has 13 cells per side.
	        var diagrams = new PreflopDiagramDataRendered(Cells, diagramSize.Edge / 13.0, PreflopDiagramBrushCache, diagramSize);
	        Children.Add(diagrams);
	        // Added last so it draws on top; with IsHitTestVisible false, mouse input passes
	        // through to the chart below.
	        Children.Add(new Rectangle {Fill = PreflopDiagramBrushProvider.GetForegroundBrush(diagramSize.Id), IsHitTestVisible = false});
        }

        static ConfigPreflopDiagramPreviewView()
        {
	        PreflopDiagramBrushCache = new BrushCache();
        }
    }
}
