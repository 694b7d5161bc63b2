/*
 * After Start, every 10 minutes (600000 ms) this sends used memory as a telemetry metric. The
 * metric carries an IsImporting property. The import start and stop events subscribed in Start
 * keep that property up to date.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Common;
using ZenreVex.Import;
using ZenreVex.Poker;
using ZenreVex.Telemetry;

namespace ZenreVex.Common
{
	public class MemoryTelemetry
	{
		private System.Timers.Timer timer;
		private MemoryProvider memoryProvider;
		/// <summary>
		/// Set by the import events and read when the timer fires; it is sent as "True" or "False"
		/// through bool.ToString.
		/// </summary>
		private bool isImporting;

		public MemoryTelemetry()
		{
			memoryProvider = new MemoryProvider();
		}

		public MemoryTelemetry Start()
		{
			timer = new System.Timers.Timer(600000);

			timer.Elapsed += OnTimerElapsed;
			timer.Start();

			// Subscribed only in Start, so before Start runs the flag stays false.
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnImportStarted);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnImportStopped);
			return this;
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			Telemetric.Main.TrackMetric(TeleMetrics.UsedMemoryMb, memoryProvider.GetUsedMemory(),
				new Dictionary<string, string>() { { TeleProperties.IsImporting, isImporting.ToString() } });
		}

		private void OnImportStarted(object obj)
		{
			isImporting = true;
		}

		private void OnImportStopped(object obj)
		{
			isImporting = false;
		}
	}
}
