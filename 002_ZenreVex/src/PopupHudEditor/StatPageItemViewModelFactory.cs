/*
 * Builds a stat page item's view model from its content type. Stats tables and preflop diagram
 * options get dedicated item and content view models. Any other content, null included, goes to
 * EditorFactory under a plain StatPageItemViewModel.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public static class StatPageItemViewModelFactory
	{
		public static StatPageItemViewModel GetViewModel(this StatPageItem statPageItem, UndoRedoManager undoRedoManager, object parent)
		{
			if (statPageItem.Content is StatsTable)
			{
				StatsTable table = statPageItem.Content.Cast<StatsTable>();
				return new StatsTablePageItemViewModel(statPageItem, new StatsTableViewModel(table, undoRedoManager, null), undoRedoManager, parent);
			}
			if (statPageItem.Content is PreflopDiagramOptions)
			{
				return new PreflopDiagramPageItemViewModel(statPageItem, new PreflopDiagramViewModel(statPageItem.Content.Cast<PreflopDiagramOptions>(), undoRedoManager, null), undoRedoManager, parent);
			}
			return new StatPageItemViewModel(statPageItem, EditorFactory.GetViewModel(statPageItem.Content, undoRedoManager, parent), undoRedoManager, parent);
		}
	}
}
