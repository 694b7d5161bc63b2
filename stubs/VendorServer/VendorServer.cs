// Stand-in for the vendor's server (licence, version and update server): written for this project.
// It speaks the protocol of 001_ClientServerCommon through 001's own types. As a licence server it
// refuses everything: the trial and the subscription are inactive, no pack is purchased and no
// serial is verified.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ClientServerCommon;

namespace VendorServerStub
{
    /// <summary>
    /// Listens for sessions on Port and, when the options name a file port, for update downloads on
    /// FilePort. A session starts with the key exchange; every later packet is an EncryptedPacket
    /// from that session and is answered with an EncryptedPacket for the client's key.
    /// </summary>
    public class VendorServer
    {
        private readonly VendorServerOptions options;
        private readonly RSACryptoServiceProvider serverKey = new RSACryptoServiceProvider(2048);
        private readonly ConcurrentDictionary<Guid, RSACryptoServiceProvider> clientKeys = new ConcurrentDictionary<Guid, RSACryptoServiceProvider>();
        private readonly HashSet<TcpClient> connections = new HashSet<TcpClient>();
        private readonly object cryptLock = new object();

        private TcpListener listener;
        private TcpListener fileListener;
        private CancellationTokenSource stopping;

        public VendorServer(VendorServerOptions options)
        {
            this.options = options;
        }

        /// <summary>The session port, known once started.</summary>
        public int Port { get; private set; }

        /// <summary>The file port once started, or null when no file port is served.</summary>
        public int? FilePort { get; private set; }

        /// <summary>Gets one line per connection and packet; null writes nothing.</summary>
        public TextWriter Log { get; set; }

        public void Start()
        {
            stopping = new CancellationTokenSource();
            var address = IPAddress.Parse(options.Host);
            listener = new TcpListener(address, options.Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = AcceptLoopAsync(listener, ServeSession);
            if (options.FilePort.HasValue)
            {
                fileListener = new TcpListener(address, options.FilePort.Value);
                fileListener.Start();
                FilePort = ((IPEndPoint)fileListener.LocalEndpoint).Port;
                _ = AcceptLoopAsync(fileListener, ServeFile);
            }
        }

        /// <summary>Stops listening and closes every open connection.</summary>
        public void Stop()
        {
            stopping?.Cancel();
            listener?.Stop();
            fileListener?.Stop();
            lock (connections)
            {
                foreach (var connection in connections)
                {
                    connection.Dispose();
                }
                connections.Clear();
            }
        }

        private async Task AcceptLoopAsync(TcpListener from, Action<TcpClient> serve)
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient connection;
                try
                {
                    connection = await from.AcceptTcpClientAsync(stopping.Token);
                }
                catch (Exception) when (stopping.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException e)
                {
                    Write("accept failed: " + e.Message);
                    continue;
                }
                lock (connections)
                {
                    connections.Add(connection);
                }
                _ = Task.Run(() =>
                {
                    try
                    {
                        serve(connection);
                    }
                    catch (Exception e)
                    {
                        Write("connection closed: " + e.Message);
                    }
                    finally
                    {
                        lock (connections)
                        {
                            connections.Remove(connection);
                        }
                        connection.Dispose();
                    }
                });
            }
        }

        /// <summary>Answers packets until the client closes the connection or sends one the server won't take.</summary>
        private void ServeSession(TcpClient connection)
        {
            var stream = connection.GetStream();
            while (!stopping.IsCancellationRequested)
            {
                var packet = PacketSerializer.Read(stream);
                if (packet == null)
                {
                    return;
                }
                Write("received " + packet.GetType().Name);
                object answer;
                lock (cryptLock)
                {
                    answer = Answer(packet, out var refused);
                    if (refused)
                    {
                        Write("refused " + packet.GetType().Name + ", closing the connection");
                        return;
                    }
                }
                if (answer != null)
                {
                    PacketSerializer.Write(stream, answer);
                }
            }
        }

        /// <summary>The answer to a packet, null when it needs none; refused when it is not signed by its sender.</summary>
        private object Answer(object packet, out bool refused)
        {
            refused = false;
            if (packet is AssymetricOpenedKeyRequest keyRequest)
            {
                return AnswerKeyRequest(keyRequest, out refused);
            }
            if (packet is EncryptedPacket encrypted && clientKeys.TryGetValue(encrypted.SessionId, out var clientKey) && encrypted.Verify(clientKey))
            {
                var answer = AnswerRequest(encrypted.DecryptData(serverKey, null), encrypted.SessionId, clientKey);
                return answer == null ? null : EncryptedPacket.Encrypt(answer, encrypted.SessionId, clientKey, null).Sign(serverKey);
            }
            refused = true;
            return null;
        }

        /// <summary>The key exchange: a new session for the client's key, answered with the server's key.</summary>
        private AssymetricOpenedKeyAnswer AnswerKeyRequest(AssymetricOpenedKeyRequest request, out bool refused)
        {
            var clientKey = request.Key == null ? null : AssymetricCryptHelper.GetPublicCryptor(request.Key);
            refused = clientKey == null || !request.Verify(clientKey);
            if (refused)
            {
                return null;
            }
            var sessionId = Guid.NewGuid();
            clientKeys[sessionId] = clientKey;
            Write("new session " + sessionId);
            return new AssymetricOpenedKeyAnswer
            {
                Key = AssymetricCryptHelper.ExportPublicKey(serverKey),
                SessionId = sessionId
            }.Sign(serverKey);
        }

        private object AnswerRequest(object request, Guid sessionId, RSA clientKey)
        {
            switch (request)
            {
                case VersionInfoRequest _:
                    return new VersionInfo
                    {
                        CurrentVersion = options.Version,
                        IsRequired = options.IsRequired
                    };
                case TrialInfoRequest _:
                    return new TrialInfoAnswer
                    {
                        EncryptedTrialInfo = EncryptedPacket.Encrypt(new TrialInfo
                        {
                            IsActive = false,
                            DateEnds = DateTime.Now,
                            DaysLeft = 0
                        }, sessionId, clientKey, null)
                    };
                case LicenseInfoRequest _:
                    return new LicenseInfoAnswer
                    {
                        EncryptedSubscriptionInfo = EncryptedPacket.Encrypt(new SubscriptionInfo
                        {
                            IsActive = false,
                            DateStarts = DateTime.Now,
                            DateEnds = DateTime.Now
                        }, sessionId, clientKey, null),
                        EncryptedPurchasedPacksInfo = EncryptedPacket.Encrypt(new PurchasedPacksInfo(), sessionId, clientKey, null)
                    };
                case VerifySerialRequest _:
                    return new VerifySerialAnswer { IsSerialVerified = false };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The file port: reads an int length and that many bytes holding a length-prefixed
        /// LastUpdateFileRequest, and answers with an int length and the bytes of the update zip.
        /// Ints are 4 bytes, little-endian. Without an update zip the connection is closed unanswered.
        /// </summary>
        private void ServeFile(TcpClient connection)
        {
            var stream = connection.GetStream();
            var reader = new BinaryReader(stream);
            var request = PacketSerializer.FromBytes(reader.ReadBytes(reader.ReadInt32()));
            Write("received " + request.GetType().Name + " on the file port");
            if (!(request is LastUpdateFileRequest) || options.UpdateZipPath == null)
            {
                return;
            }
            var zip = File.ReadAllBytes(options.UpdateZipPath);
            var writer = new BinaryWriter(stream);
            writer.Write(zip.Length);
            writer.Write(zip);
            writer.Flush();
            Write("sent " + zip.Length + " bytes of " + options.UpdateZipPath);
        }

        private void Write(string line)
        {
            var log = Log;
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
                }
            }
        }
    }
}
