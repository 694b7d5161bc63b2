/*
 * Reports light-import progress against a known number of hands to import, and falls back to a
 * plain count when that number is not set.
 */
using ZenreVex.Properties;
using Common;

namespace ZenreVex.Import
{
	public class LightImportFromHandsObserver : LightImportObserver
	{
		public int HandsToImportCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set;
		}

		public override double ProgressPercents
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// With no total, progress is 0 until completion and then 100. Otherwise it is a
				// share of the total: 50 processed of 200 gives 25.
				if (HandsToImportCount <= 0)
				{
					return IsCompleted ? 100 : 0;
				}

				return HandsProcessedCount * 100.0 / HandsToImportCount;
			}
		}

		public override string ProgressDetails
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				if (HandsToImportCount > 0)
				{
					return
						$"{HandsProcessedCount}/{HandsToImportCount} {MainWindow.Hands}, {Speed.Rounded()} {MainWindow.HandsPerSecond}{(DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null)}";
				}

				// Placeholder {1}, the optional duplicates part, is put last after the speed, as
				// in the branch above but without the total.
				return string.Format("{0} {2},{3} {4}{1}", HandsProcessedCount,
					DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null, MainWindow.Hands,
					Speed.Rounded(), MainWindow.HandsPerSecond);
			}
		}
	}
}
