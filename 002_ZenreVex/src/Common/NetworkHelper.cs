/*
 * Sends a request and returns its answer. On any failure it shows "No connection to server",
 * starts shutdown, waits for that UI work, then rethrows the original exception so awaiting
 * callers still fault.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Common;
using ClientServerCommon;

namespace ZenreVex.Common
{
	public class NetworkHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<TAnswer> RequestOrShutdown<TAnswer>(IRequestClientPacket<TAnswer> packet, EncryptedMessageSender messageSender)
		{
			try
			{
				return await messageSender.RequestAsync(packet);

			}
			catch(Exception)
			{
				DispatcherHelper.InvokeIfNotSTA(delegate()
				{
					MessageBox.Show("No connection to server");
					ApplicationHelper.ShutDown();
				}).Wait();
				throw;
			}
		}
	}
}
