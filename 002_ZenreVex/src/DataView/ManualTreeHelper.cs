using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Turns a tree of FrameworkElementLogical into WPF elements and keeps it up to date. Runs on
	/// the UI thread. Each built element carries its logical (LogicalView attached property).
	/// </summary>
	public static class ManualTreeHelper
	{
		public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached(
			"LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper), new PropertyMetadata(null));

		public static FrameworkElementLogical GetLogicalView(this FrameworkElement view)
		{
			return (FrameworkElementLogical)view.GetValue(LogicalViewProperty);
		}

		public static void SetLogicalView(this FrameworkElement view, FrameworkElementLogical logical)
		{
			view.SetValue(LogicalViewProperty, logical);
		}

		/// <summary>
		/// Builds the element of the logical with all its children and, when a parent panel is
		/// given, adds it there. When toCancel returns true the building stops and the element is
		/// returned with the children built so far; the rest are added by a later UpdateVisualTree.
		/// </summary>
		public static FrameworkElement BuildVisualTree(Panel parent, FrameworkElementLogical logical, Func<bool> toCancel = null)
		{
			FrameworkElement view = Build(logical, toCancel);
			if (parent != null && view != null)
				parent.Children.Add(view);
			return view;
		}

		/// <summary>
		/// Refreshes an already built tree: each logical with RequiresUpdate gets its element updated
		/// (or replaced), and views of children added to or removed from a logical's Children are
		/// added or taken out. Stops early, leaving the rest for the next call, when toCancel
		/// returns true.
		/// </summary>
		public static void UpdateVisualTree(FrameworkElementLogical logical, Func<bool> toCancel = null)
		{
			Update(null, logical, toCancel);
		}

		/// <summary>
		/// Builds the children of a logical whose element was made by hand (GetRootView called
		/// directly) into that element.
		/// </summary>
		public static void BuildChildren(FrameworkElement rootView, FrameworkElementLogical logical, Func<bool> toCancel = null)
		{
			logical.RootView = rootView;
			rootView.SetLogicalView(logical);
			logical.ShownChildren.Clear();
			AddMissingChildren(logical, toCancel);
		}

		private static FrameworkElement Build(FrameworkElementLogical logical, Func<bool> toCancel)
		{
			// Cleared first, so a change made while building asks for another update.
			logical.RequiresUpdate = false;
			logical.IsRemovedFromVisualTree = false;

			FrameworkElement view = logical.GetRootView();
			logical.RootView = view;
			if (view == null)
				return null;

			logical.SetProperties(view);
			view.SetLogicalView(logical);
			logical.PopulateRootView(view);

			logical.ShownChildren.Clear();
			AddMissingChildren(logical, toCancel);
			return view;
		}

		/// <summary>
		/// Returns false when cancelled.
		/// </summary>
		private static bool Update(FrameworkElementLogical parent, FrameworkElementLogical logical, Func<bool> toCancel)
		{
			if (toCancel != null && toCancel())
				return false;

			FrameworkElement oldView = logical.RootView;
			if (oldView == null)
				return true;

			if (logical.RequiresUpdate)
			{
				logical.RequiresUpdate = false;
				FrameworkElement newView = logical.UpdateRootView(oldView);

				// A new element not yet in any tree replaces the old one; its subtree is new too.
				if (newView != null && newView != oldView && newView.Parent == null && VisualTreeHelper.GetParent(newView) == null)
				{
					ReplaceView(parent, oldView, newView);
					logical.SetProperties(newView);
					logical.RootView = newView;
					newView.SetLogicalView(logical);
					return true;
				}
			}

			RemoveDroppedChildren(logical);
			if (!AddMissingChildren(logical, toCancel))
				return false;

			foreach (FrameworkElementLogical child in logical.ShownChildren.ToList())
			{
				if (!Update(logical, child, toCancel))
					return false;
			}

			return true;
		}

		private static void RemoveDroppedChildren(FrameworkElementLogical logical)
		{
			foreach (FrameworkElementLogical child in logical.ShownChildren.Where(x => !logical.Children.Contains(x)).ToList())
			{
				if (child.RootView != null)
					logical.RemoveChild(logical.RootView, child.RootView);
				child.IsRemovedFromVisualTree = true;
				logical.ShownChildren.Remove(child);
			}
		}

		/// <summary>
		/// Builds and adds the children not shown yet, in Children order; false when cancelled.
		/// </summary>
		private static bool AddMissingChildren(FrameworkElementLogical logical, Func<bool> toCancel)
		{
			foreach (FrameworkElementLogical child in logical.Children.ToList())
			{
				if (child == null || logical.ShownChildren.Contains(child))
					continue;

				if (toCancel != null && toCancel())
					return false;

				FrameworkElement childView = Build(child, toCancel);
				if (childView != null)
					logical.AddChild(logical.RootView, childView);
				logical.ShownChildren.Add(child);
			}

			return true;
		}

		/// <summary>
		/// Puts the new element where the old one was: at the same index of a panel, else through
		/// the parent logical or as the new child or content of the old one's parent.
		/// </summary>
		private static void ReplaceView(FrameworkElementLogical parent, FrameworkElement oldView, FrameworkElement newView)
		{
			switch (oldView.Parent)
			{
				case Panel panel:
					int index = panel.Children.IndexOf(oldView);
					panel.Children.RemoveAt(index);
					panel.Children.Insert(index, newView);
					return;
				case null:
					return;
			}

			if (parent?.RootView != null)
			{
				parent.RemoveChild(parent.RootView, oldView);
				parent.AddChild(parent.RootView, newView);
			}
			else if (oldView.Parent is Decorator decorator)
			{
				decorator.Child = newView;
			}
			else if (oldView.Parent is ContentControl contentControl)
			{
				contentControl.Content = newView;
			}
		}
	}
}
