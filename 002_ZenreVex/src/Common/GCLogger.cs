/*
 * Observer that logs one line when a full garbage collection approaches and another, with
 * per-generation collection counts, once it completes.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
	public class GCLogger : IGCNotifierObserver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFullGCApproach()
		{
			LogSessions.Main.LogMessage("GC.Approach");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFullGCCompleted()
		{
			LogSessions.Main.LogMessage($"GC.Completed: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
		}
	}
}
