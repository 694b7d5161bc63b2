/*
 * Once Start is called, every 10 seconds this adds used and available memory, read from a
 * MemoryProvider, as watched values in the main log session.
 */
using System;
using System.Timers;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
	public class MemoryLogger
	{
		private System.Timers.Timer timer;
		private MemoryProvider memoryProvider;

		public MemoryLogger()
		{
			memoryProvider = new MemoryProvider();
		}

		public MemoryLogger Start()
		{
			// The interval is 10000 ms; Elapsed runs on a thread-pool thread.
			timer = new System.Timers.Timer(10000);

			timer.Elapsed += OnTimerElapsed;
			timer.Start();
			return this;
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			LogSessions.Main.WatchDouble("Memory used", memoryProvider.GetUsedMemory());
			LogSessions.Main.WatchDouble("Memory available", memoryProvider.GetAvailableMemoryMb());
		}
	}
}
