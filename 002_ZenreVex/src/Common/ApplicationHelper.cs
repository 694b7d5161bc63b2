/*
 * Runs application shutdown once. It closes every window and shows a ShutDownWindow if the
 * PsdCache changed after auto import. It then publishes ApplicationClosing, stops the bundled
 * database server if it is active, disposes the GCNotifier and calls Application.Current.Shutdown.
 * The static IsShuttingDown flag makes any repeated call log a warning and return early.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public class ApplicationHelper
	{
		public static bool IsShuttingDown;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShutDown()
		{
			#region Preamble
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");
			#endregion

			if(IsShuttingDown)
			{
				LogSessions.Main.LogWarning("Trying to shutdown when IsShuttingDown == true");
				LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
				return;
			}
			IsShuttingDown = true;

			LogSessions.Main.LogMessage("Shutting down. IsMainThread = " + DispatcherHelper.IsMainThread());

			#region Main

			DispatcherHelper.InvokeIfNotSTA(delegate ()
			{
				CloseAllWindows();
				if(Workflow.Get<PsdCache>()?.HasChangedAfterAutoImport() ?? false)
				{
					new ShutDownWindow().Show();
				}
			});

			// When called from the main thread, the remaining steps, including the server stop,
			// run on a thread-pool task so this call returns at once; from any other thread they
			// run inline.
			if(DispatcherHelper.IsMainThread())
			{
				Task.Factory.StartNew(ShutDownExecute);
			}
			else
			{
				ShutDownExecute();
			}

			#endregion

			#region Postamble
			LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
			#endregion
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShutDownExecute()
		{
			#region Preamble
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");
			#endregion

			#region Main

			// Subscribers receive ApplicationClosing before the bundled server is stopped, so
			// their handlers run while it is still up.
			Workflow.EventAggregator?.GetEvent<ApplicationClosing>().Publish(null);

			if(PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
			{
				LogSessions.Database.LogMessage("Stopping bundled server");
				PgBundledServerHelper.StopServer(ConfigDbServer.I.DataDirectory, LogSessions.Database);
				LogSessions.Database.LogMessage("BundledServerStopped");
			}

			DispatcherHelper.InvokeIfNotSTA(delegate()
			{
				Workflow.Get<GCNotifier>()?.Dispose();
				System.Windows.Application.Current.Shutdown();
			});

			#endregion

			#region Postamble
			LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDownExecute");
			#endregion
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CloseAllWindows()
		{
			#region Main

			// Walks backwards because a closed WPF window is removed from
			// Application.Current.Windows. Exceptions are swallowed so one failing window does not
			// stop the rest from closing.
			for(int i = Application.Current.Windows.Count - 1; i >= 0; i--)
			{
				try
				{
					Application.Current.Windows[i]?.Close();
				}
				catch(Exception)
				{
				}
			}

			#endregion
		}
	}
}
