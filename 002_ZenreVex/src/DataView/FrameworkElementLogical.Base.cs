using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A "logical" view: a light description of a WPF element that can be built off the UI thread
	/// (HUD data arrives on worker threads) and turned into real elements later by
	/// ManualTreeHelper. A logical holds its child logicals and its layout values (margin,
	/// alignment, grid cell, minimum size); once built, RootView is its element. Setting
	/// RequiresUpdate asks the next ManualTreeHelper.UpdateVisualTree to refresh the element and to
	/// show or drop views of children added to or removed from Children.
	/// </summary>
	public abstract class FrameworkElementLogical
	{
		private Thickness? margin;
		private HorizontalAlignment? horizontalAlignment;
		private VerticalAlignment? verticalAlignment;
		private double? minWidth;
		private double? minHeight;
		private int? column;
		private int? row;
		private int? columnSpan;
		private int? rowSpan;

		/// <summary>
		/// Children whose views are in this logical's element, kept by ManualTreeHelper so that it
		/// can tell which children were added or removed since the last build or update.
		/// </summary>
		internal readonly List<FrameworkElementLogical> ShownChildren = new List<FrameworkElementLogical>();

		public List<FrameworkElementLogical> Children { get; } = new List<FrameworkElementLogical>();

		public FrameworkElementLogical FirstChild => Children.Count > 0 ? Children[0] : null;

		/// <summary>
		/// The element built from this logical, or null before it is built.
		/// </summary>
		public FrameworkElement RootView { get; set; }

		/// <summary>
		/// Set when the element no longer shows this logical's current state.
		/// </summary>
		public volatile bool RequiresUpdate;

		/// <summary>
		/// Set when the logical's view was taken out of the tree, so late events for it are
		/// ignored.
		/// </summary>
		public bool IsRemovedFromVisualTree { get; set; }

		#region Layout values (applied to the element by SetProperties only when set)

		public Thickness Margin
		{
			get => margin ?? new Thickness();
			set => margin = value;
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get => horizontalAlignment ?? HorizontalAlignment.Stretch;
			set => horizontalAlignment = value;
		}

		public VerticalAlignment VerticalAlignment
		{
			get => verticalAlignment ?? VerticalAlignment.Stretch;
			set => verticalAlignment = value;
		}

		public double MinWidth
		{
			get => minWidth ?? 0;
			set => minWidth = value;
		}

		public double MinHeight
		{
			get => minHeight ?? 0;
			set => minHeight = value;
		}

		public int Column
		{
			get => column ?? 0;
			set => column = value;
		}

		public int Row
		{
			get => row ?? 0;
			set => row = value;
		}

		public int ColumnSpan
		{
			get => columnSpan ?? 1;
			set => columnSpan = value;
		}

		public int RowSpan
		{
			get => rowSpan ?? 1;
			set => rowSpan = value;
		}

		#endregion

		#region Fluent setters

		/// <summary>
		/// Places the element in a grid cell; spans below 1 count as 1.
		/// </summary>
		public FrameworkElementLogical SetColumnRow(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			Column = column;
			Row = row;
			ColumnSpan = columnSpan < 1 ? 1 : columnSpan;
			RowSpan = rowSpan < 1 ? 1 : rowSpan;
			return this;
		}

		public FrameworkElementLogical WithMargin(double left, double top = 0, double right = 0, double bottom = 0)
		{
			Margin = new Thickness(left, top, right, bottom);
			return this;
		}

		public FrameworkElementLogical AlignTopLeft()
		{
			HorizontalAlignment = HorizontalAlignment.Left;
			VerticalAlignment = VerticalAlignment.Top;
			return this;
		}

		#endregion

		public T Cast<T>() where T : FrameworkElementLogical
		{
			return (T)this;
		}

		/// <summary>
		/// Adds a child; null (content that shows nothing) is skipped.
		/// </summary>
		public void AddLogicalChild(FrameworkElementLogical child)
		{
			if (child != null)
				Children.Add(child);
		}

		/// <summary>
		/// Copies the layout values that were set on this logical to the element and returns it;
		/// values never set leave the element's own.
		/// </summary>
		public T SetProperties<T>(T view) where T : FrameworkElement
		{
			if (view == null)
				return null;

			if (margin.HasValue)
				view.Margin = margin.Value;
			if (horizontalAlignment.HasValue)
				view.HorizontalAlignment = horizontalAlignment.Value;
			if (verticalAlignment.HasValue)
				view.VerticalAlignment = verticalAlignment.Value;
			if (minWidth.HasValue)
				view.MinWidth = minWidth.Value;
			if (minHeight.HasValue)
				view.MinHeight = minHeight.Value;
			if (column.HasValue)
				Grid.SetColumn(view, column.Value);
			if (row.HasValue)
				Grid.SetRow(view, row.Value);
			if (columnSpan.HasValue)
				Grid.SetColumnSpan(view, columnSpan.Value);
			if (rowSpan.HasValue)
				Grid.SetRowSpan(view, rowSpan.Value);

			return view;
		}

		/// <summary>
		/// Builds this logical's own element, without the children's views (ManualTreeHelper adds
		/// those through AddChild).
		/// </summary>
		public abstract FrameworkElement GetRootView();

		/// <summary>
		/// Fills the element just built with content that is not made of child logicals.
		/// </summary>
		public virtual void PopulateRootView(FrameworkElement rootView)
		{
		}

		/// <summary>
		/// Brings the element up to date after RequiresUpdate was set. An element returned that is
		/// not yet in any tree replaces the old one; returning the old element (or one inside it)
		/// means it was updated in place. This default builds the whole subtree anew.
		/// </summary>
		public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return ManualTreeHelper.BuildVisualTree(null, this);
		}

		/// <summary>
		/// Puts a child's view into this logical's element: a panel's children, a decorator's child
		/// or a content control's content.
		/// </summary>
		public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			switch (rootView)
			{
				case Panel panel:
					panel.Children.Add(child);
					break;
				case Decorator decorator:
					decorator.Child = child;
					break;
				case ContentControl contentControl:
					contentControl.Content = child;
					break;
				default:
					throw new System.InvalidOperationException($"{GetType().Name}: a {rootView.GetType().Name} takes no children");
			}
		}

		public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			switch (rootView)
			{
				case Panel panel:
					panel.Children.Remove(child);
					break;
				case Decorator decorator when decorator.Child == child:
					decorator.Child = null;
					break;
				case ContentControl contentControl when contentControl.Content == child:
					contentControl.Content = null;
					break;
			}
		}

		/// <summary>
		/// The views held directly by this logical's element.
		/// </summary>
		public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			switch (rootView)
			{
				case Panel panel:
					return panel.Children.OfType<FrameworkElement>();
				case Decorator decorator when decorator.Child is FrameworkElement child:
					return new[] { child };
				case ContentControl contentControl when contentControl.Content is FrameworkElement content:
					return new[] { content };
				default:
					return Enumerable.Empty<FrameworkElement>();
			}
		}

		/// <summary>
		/// Type name and children, for the HUD debug log.
		/// </summary>
		public override string ToString()
		{
			return Children.Count == 0
				? GetType().Name
				: $"{GetType().Name} [{string.Join(", ", Children)}]";
		}
	}
}
