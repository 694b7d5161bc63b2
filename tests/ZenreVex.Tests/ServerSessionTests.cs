/*
 * Integration tests that start a vendor server on the loopback address, connect an encrypted
 * message sender to it, and check the key exchange and the answers to version, trial, license and
 * serial requests. Every server and client a test creates goes into the fixture's lists, and
 * Dispose stops or disposes them. Each test gets a key first, which gives the sender's header a
 * session id, and only then sends its request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Gurock.SmartInspect;
using VendorServerStub;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>The session of 001's EncryptedMessageSender with the stand-in vendor server on 127.0.0.1.</summary>
    public class ServerSessionTests : IDisposable
    {
        /// <summary>
        /// Upper limit for each asynchronous wait. Task.WhenAny with a delay keeps a stalled
        /// connection from hanging the test; the asserts after it fail instead.
        /// </summary>
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(30);

        private readonly List<VendorServer> servers = new List<VendorServer>();
        private readonly List<MessageSenderClient> clients = new List<MessageSenderClient>();

        public void Dispose()
        {
            clients.ForEach(x => x.Dispose());
            servers.ForEach(x => x.Stop());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void KeyExchangeThenVersionInfo_AnswersTheServersVersion(bool required)
        {
            // Port 0 leaves the choice of port to the server, and the chosen port is read back
            // through server.Port.
            var server = StartServer(0, required);
            var sender = CreateSender(server.Port);

            Assert.True(sender.RequestKey());
            Assert.NotEqual(Guid.Empty, sender.Header.SessionId);
            var versionInfo = sender.Request(new VersionInfoRequest { CurrentClientVersion = "1.0.0.0" });

            // The version and required flag answered are those passed to the server's options in
            // StartServer.
            Assert.Equal("2.3.4.5", versionInfo.CurrentVersion);
            Assert.Equal(required, versionInfo.IsRequired);
        }

        [Fact]
        public async Task RequestKeyUntilConnected_ReportsLostAndRestoredConnection()
        {
            // The port number is known, but nothing listens on it yet, so the first connection
            // attempts fail.
            var port = FreePort();
            var sender = CreateSender(port);
            var observer = new RecordingObserver();

            // Started before any server exists. The sender must report the lost connection while
            // its task stays unfinished.
            var connecting = sender.RequestKeyUntilConnectedAsync(observer);
            await Task.WhenAny(observer.Lost.Task, Task.Delay(Bound));
            Assert.True(observer.Lost.Task.IsCompleted);
            Assert.False(connecting.IsCompleted);

            // A server on that port lets the pending attempt finish. The observer must then have
            // seen exactly one lost and one reconnected event, in that order.
            StartServer(port, false);
            await Task.WhenAny(connecting, Task.Delay(Bound));

            Assert.True(connecting.IsCompleted);
            Assert.Equal(new[] { "lost", "reconnected" }, observer.Events);
            Assert.NotEqual(Guid.Empty, sender.Header.SessionId);
        }

        [Fact]
        public async Task TrialInfo_IsInactive()
        {
            var sender = CreateConnectedSender();

            var answer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
            // The answer's payload is decoded with the sender's Decryptor from the finished key
            // exchange.
            var trialInfo = answer.TrialInfo(sender.Decryptor);

            Assert.False(trialInfo.IsActive);
            Assert.Equal(0, trialInfo.DaysLeft);
            Assert.True(trialInfo.DateEnds <= DateTime.Now);
        }

        [Fact]
        public async Task LicenseInfo_HasAnInactiveSubscriptionAndNoPacks()
        {
            var sender = CreateConnectedSender();

            var answer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), null);
            var subscriptionInfo = answer.SubscriptionInfo(sender.Decryptor);

            Assert.False(subscriptionInfo.IsActive);
            Assert.True(subscriptionInfo.DateEnds <= DateTime.Now);
            Assert.Empty(answer.PurchasedPacksInfo(sender.Decryptor).GetActivePacksIds());
        }

        [Fact]
        public async Task VerifySerial_IsRefused()
        {
            var sender = CreateConnectedSender();

            // A freshly generated serial must be refused.
            var answer = await sender.RequestUntilConnectedAsync(new VerifySerialRequest { Serial = Guid.NewGuid() }, null);

            Assert.False(answer.IsSerialVerified);
        }

        private VendorServer StartServer(int port, bool required)
        {
            var server = new VendorServer(new VendorServerOptions { Port = port, Version = "2.3.4.5", IsRequired = required });
            servers.Add(server);
            server.Start();
            return server;
        }

        private EncryptedMessageSender CreateSender(int port)
        {
            // The client's ten-second timeout is shorter than the thirty-second Bound.
            var client = new MessageSenderClient(IPAddress.Loopback.ToString(), port) { Timeout = TimeSpan.FromSeconds(10) };
            clients.Add(client);
            return new EncryptedMessageSender(client, new Session(new SmartInspect("ServerSessionTests"), "Server"), null);
        }

        private EncryptedMessageSender CreateConnectedSender()
        {
            var sender = CreateSender(StartServer(0, false).Port);
            Assert.True(sender.RequestKey());
            return sender;
        }

        private static int FreePort()
        {
            // Binding to port 0 makes the operating system assign a free port. Stopping the
            // listener releases it, so the test can hand the number to the server later.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private class RecordingObserver : IConnectionObserver
        {
            public readonly List<string> Events = new List<string>();

            /// <summary>
            /// RunContinuationsAsynchronously keeps the awaiting test from resuming on the thread
            /// that called OnConnectionLost.
            /// </summary>
            public readonly TaskCompletionSource<bool> Lost = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            public void OnConnectionLost()
            {
                Events.Add("lost");
                // TrySetResult lets repeated loss reports through: only the first completes the
                // task, while every one is added to Events.
                Lost.TrySetResult(true);
            }

            public void OnReconnected()
            {
                Events.Add("reconnected");
            }
        }
    }
}
