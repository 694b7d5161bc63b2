/*
 * Moves a popup-hosted stat page item onto another stat page by dragging. OnDragStarted must run
 * first: it records the enclosing item, that item's page, the candidate popup items and the item's
 * own descendants. Each OnDragDelta marks at most one target page with WantsReceiveItem.
 * OnDragCompleted fits the item into the target's container, moves it within one undo transaction
 * and clears the mark.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
	public class StatPageItemDragObserver : IDragObserver
	{
		private readonly StatPageItemViewModel draggedItem;

		private List<object> childrens;

		private StatPageViewModel dragedItemsPage;

		private List<StatPageItemViewModel> otherItems;

		private StatPageItemViewModel parent;

		private StatPageViewModel prevTargetPage;

		private StatPageViewModel targetPage;

		private StatPageViewModel targetPageAfter;

		public StatPageItemDragObserver(StatPageItemViewModel draggedItem)
		{
			this.draggedItem = draggedItem;
		}

		public void OnDragCompleted()
		{
			// With no target under the centre on release, the item stays where the drag left it.
			if (targetPage == null)
			{
				return;
			}
			Rect parentBounds;
			StatPageItemViewModel parent = targetPage.FindParent<StatPageItemViewModel>();
			if (parent != null)
			{
				Rect boundsRelativeToRoot = parent.GetBoundsRelativeToRoot();
				Thickness gapBetweenContent = parent.GetGapBetweenContent();
				double left = gapBetweenContent.Left;
				gapBetweenContent = parent.GetGapBetweenContent();
				parentBounds = boundsRelativeToRoot.Shift(left, gapBetweenContent.Top);
			}
			else
			{
				// Without an enclosing item the limits are infinite, so only the floor of 2
				// applies.
				parentBounds = new Rect(0.0, 0.0, double.PositiveInfinity, double.PositiveInfinity);
			}
			Rect draggedBounds = draggedItem.GetBoundsRelativeToRoot();
			double num = global::System.Math.Max(2.0, draggedBounds.X - parentBounds.X);
			double num2 = global::System.Math.Max(2.0, draggedBounds.Y - parentBounds.Y);
			// Keeps a margin of 10 on the right. For example, with a container width of 300, an
			// item width of 100 and an offset of 250, 350 exceeds 290, so the offset becomes 190.
			if (num + draggedBounds.Width > parentBounds.Width - 10.0)
			{
				num = parentBounds.Width - draggedBounds.Width - 10.0;
			}
			if (num2 + draggedBounds.Height > parentBounds.Height - 10.0)
			{
				num2 = parentBounds.Height - draggedBounds.Height - 10.0;
			}
			// The second floor of 2 matters when the container is narrower than the item plus 12,
			// which makes the clamped offset fall below 2.
			draggedItem.SetBounds(new Rect(global::System.Math.Max(2.0, num), global::System.Math.Max(2.0, num2), draggedBounds.Width, draggedBounds.Height));
			StatPageViewModel statPageViewModel = draggedItem.Parent as StatPageViewModel;
			// Removal from the old page and addition to the target share one UndoTransaction. The
			// bounds above are set before it starts.
			using (new UndoTransaction(statPageViewModel.UndoRedoManager, ""))
			{
				statPageViewModel.RemoveItem(draggedItem);
				targetPage.AddItem(draggedItem, true).IsSelected = true;
			}
			targetPage.WantsReceiveItem = false;
		}

		public void OnDragStarted()
		{
			parent = draggedItem.GetAllParents().OfType<StatPageItemViewModel>().FirstOrDefault();
			if (parent != null)
			{
				prevTargetPage = parent.GetAllParents().OfType<StatPageViewModel>().FirstOrDefault();
			}
			dragedItemsPage = draggedItem.GetAllParents().OfType<StatPageViewModel>().Last();
			otherItems = dragedItemsPage.GetAllItems().Where((StatPageItemViewModel x) => x.Content is PopupViewModel && x.Content.Cast<PopupViewModel>().SelectedStatPage != null).ToList();
			// Reversed, so items late in GetAllItems order are tested first in OnDragDelta.
			otherItems.Reverse();
			childrens = draggedItem.GetAllChildren().ToList();
		}

		public void OnDragDelta()
		{
			Point dragedItemCenter = draggedItem.GetBoundsRelativeToRoot().Center();
			targetPage = null;
			foreach (StatPageItemViewModel item in from x in otherItems
				where x != draggedItem && x != parent && !childrens.Contains(x)
				select x)
			{
				Rect visibleBoundsRelativeToRoot = item.GetVisibleBoundsRelativeToRoot();
				PopupViewModel popupViewModel = item.Content.Cast<PopupViewModel>();
				if (!visibleBoundsRelativeToRoot.Contains(dragedItemCenter) || popupViewModel.SelectedStatPage == null)
				{
					continue;
				}
				IEnumerable<StatPageItemViewModel> source = popupViewModel.SelectedStatPage.StatPageItems.Where((StatPageItemViewModel x) => x.Content is PopupViewModel);
				// A candidate wins only if no nested popup item on its selected page also contains
				// the centre. Otherwise the loop goes on to the remaining candidates.
				if (source.All((StatPageItemViewModel x) => !x.Bounds.GetModel().Contains(dragedItemCenter)))
				{
					popupViewModel.SelectedStatPage.WantsReceiveItem = true;
					targetPage = popupViewModel.SelectedStatPage;
					break;
				}
			}
			if (parent != null)
			{
				Point boundsCenter = draggedItem.Bounds.Center;
				// Dragging out of the enclosing item overrides any target with the page that holds
				// that item. For example, an X of -12 triggers this and -8 does not.
				if (boundsCenter.X > parent.Bounds.Width || boundsCenter.Y > parent.Bounds.Height || draggedItem.Bounds.X < -10.0 || draggedItem.Bounds.Y < -10.0)
				{
					targetPage = prevTargetPage;
					targetPage.WantsReceiveItem = true;
				}
			}
			IEnumerable<StatPageViewModel> source2 = otherItems.Select((StatPageItemViewModel x) => x.Content).Cast<PopupViewModel>()
				.Select((PopupViewModel x) => x.SelectedStatPage);
			StatPageViewModel exclude = targetPage;
			// Clears the mark on every other candidate page, and on the previous page, so only the
			// current target is flagged.
			source2.NotEqual(exclude).ForEach(delegate(StatPageViewModel x)
			{
				x.WantsReceiveItem = false;
			});
			if (prevTargetPage != targetPage && prevTargetPage != null)
			{
				prevTargetPage.WantsReceiveItem = false;
			}
		}
	}
}
