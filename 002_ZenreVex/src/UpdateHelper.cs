/*
 * Downloads an update archive from the file server over TCP and then hands control to an external
 * installer. DownloadUpdateAsync sends a length-prefixed request, reads the announced size, and
 * streams exactly that many bytes into update.zip, telling the observer at each stage.
 * DownloadAndUpdate runs it, leaves a marker file, starts the installer and shuts the application
 * down, and shows any failure in an OK dialog instead of rethrowing.
 */
using Common;
using ClientServerCommon;
using ZenreVex.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ZenreVex
{
    public class UpdateHelper
    {
	    public static async Task DownloadUpdateAsync(IDownloadProgressObserver observer)
	    {
            observer.OnDownloadStarted();

            using (var client = new TcpClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.FileRequestPort))
            using (var stream = client.GetStream())
            {
                //send request
                await Task.Factory.StartNew(() =>
                {
                    // The blocking write runs inside a started task, so the awaiting caller is not
                    // held up. The request carries the header of the registered
                    // EncryptedMessageSender.
                    stream.WriteWithLengthPrefix(ProtoHelper.SerializeWithLengthPrefix(new LastUpdateFileRequest()
                    {
                        Header = Workflow.Get<EncryptedMessageSender>().Header,
                    }, TypeIdHelper.GetTypeId(new LastUpdateFileRequest())));
                });

                // read response
                int size = await Task.Factory.StartNew(() => stream.ReadLengthPrefix());

                observer.OnDownloadSizeKnown(size);

                var buf = new byte[1024];
                int r;
                int n = 0;
                using (var fileStream = File.Create("update.zip"))
                {
                    // Each read asks for at most the bytes still missing, so nothing past the
                    // announced size is taken. For example, a size of 2500 gives reads of 1024,
                    // 1024 and 452. A read returning 0 means the connection closed and ends the
                    // loop early.
                    while (n < size && (r = await stream.ReadAsync(buf, 0, Math.Min(size - n, buf.Length))) > 0)
                    {
                        fileStream.Write(buf, 0, r);
                        n += r;

                        observer.OnBytesReceived(r);
                    }
                }

                // A short transfer leaves a partial update.zip on disk before this throws.
                if (n < size)
                    throw new EndOfStreamException("Connection closed before the update was fully received.");

                observer.OnDownloadCompleted();
            }
        }

        public static async Task DownloadAndUpdate(IDownloadProgressObserver observer)
        {
            try
            {
                await DownloadUpdateAsync(observer);

                // The marker file is created before the installer starts.
                FileHelper.CreateIfNotExists("updaterequested");

                Process.Start("installupdate.exe");
                ApplicationHelper.ShutDown();
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Count > 0)
                {
                    // Only the first inner exception is shown. An AggregateException with no inner
                    // exceptions shows nothing.
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.InnerExceptions[0].ToString());
                }
            }
            catch (Exception ex)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.ToString());
            }
        }
    }
}
