/*
 * Holds an observable thumb index and raises a change notification on every set, even when the
 * value is unchanged.
 */
using System;
using Common;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTableThumbViewModel : ObservableObject
	{
		private int index;
		public int Index
		{
			get { return index; }
			set
			{
				index = value;
				RaisePropertyChanged(nameof(Index));
			}
		}

		public StatsTableThumbViewModel()
		{
		}
	}
}
