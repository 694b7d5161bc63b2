using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Common
{
	public class GCHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CollectAndLog()
		{
			LogSessions.Main.LogMessage($"GC.ApproachManual");
			// This forces a blocking full collection. Logging the counts before and after makes
			// manual runs visible in the log.
			GC.Collect();
			LogSessions.Main.LogMessage($"GC.CompletedManual: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
		}
	}

	public static class GCHelperExtensions
	{
		/// <summary>
		/// The view as the window it is, with collect run once the window is closed.
		/// </summary>
		public static Window ToForceGCOnClosed(this FrameworkElement view, Action collect)
		{
			var window = (Window)view;
			window.Closed += (s, e) => collect();
			return window;
		}
	}
}
