using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ClientServerCommon
{
    /// <summary>
    /// The TCP connection to the server. Packets go both ways as written by PacketSerializer. A
    /// request waits for the one answer the server sends back; a post gets none. The connection is
    /// made on first use and made again after any failure. Sending, receiving and connecting time
    /// out after Timeout with an IOException.
    /// </summary>
    public class MessageSenderClient : IDisposable
    {
        /// <summary>After a failed connect the next attempt waits until this long has passed, so callers that retry do not spin.</summary>
        private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(300);

        private readonly object connectionLock = new object();
        private readonly string host;
        private readonly int port;

        private TcpClient tcpClient;
        private NetworkStream stream;
        private Stopwatch sinceFailedConnect;

        public MessageSenderClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        public TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            var answer = Request((object)packet);
            if (answer is TAnswer typedAnswer)
            {
                return typedAnswer;
            }
            throw new IOException("Unexpected answer " + answer.GetType().Name + " to " + packet.GetType().Name);
        }

        /// <summary>Sends the packet and returns the server's answer packet.</summary>
        public object Request(object packet)
        {
            lock (connectionLock)
            {
                try
                {
                    var connection = Connect();
                    PacketSerializer.Write(connection, packet);
                    return PacketSerializer.Read(connection) ?? throw new IOException("The server closed the connection");
                }
                catch
                {
                    Disconnect();
                    throw;
                }
            }
        }

        /// <summary>Sends the packet without waiting for anything back.</summary>
        public void Post(object packet)
        {
            lock (connectionLock)
            {
                try
                {
                    PacketSerializer.Write(Connect(), packet);
                }
                catch
                {
                    Disconnect();
                    throw;
                }
            }
        }

        public void Dispose()
        {
            lock (connectionLock)
            {
                Disconnect();
            }
        }

        private NetworkStream Connect()
        {
            if (stream != null)
            {
                return stream;
            }
            if (sinceFailedConnect != null && sinceFailedConnect.Elapsed < RetryDelay)
            {
                Thread.Sleep(RetryDelay - sinceFailedConnect.Elapsed);
            }
            var timeoutMs = (int)Timeout.TotalMilliseconds;
            var newClient = new TcpClient { SendTimeout = timeoutMs, ReceiveTimeout = timeoutMs };
            try
            {
                if (!newClient.ConnectAsync(host, port).Wait(Timeout))
                {
                    throw new IOException("Timeout connecting to " + host + ":" + port);
                }
            }
            catch (Exception e)
            {
                newClient.Dispose();
                sinceFailedConnect = Stopwatch.StartNew();
                if (e is AggregateException)
                {
                    throw new IOException("Can't connect to " + host + ":" + port, e.InnerException);
                }
                throw;
            }
            sinceFailedConnect = null;
            tcpClient = newClient;
            stream = newClient.GetStream();
            return stream;
        }

        private void Disconnect()
        {
            stream?.Dispose();
            tcpClient?.Dispose();
            stream = null;
            tcpClient = null;
        }
    }
}
