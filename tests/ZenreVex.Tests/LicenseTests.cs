using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ClientServerCommon;
using VendorServerStub;
using Xunit;
using ZenreVex.Common;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The program's side of the licence jobs against the stand-in vendor server: the sender that
    /// LicenseModule registers, at the address in ServersProvider's settings.
    /// </summary>
    public partial class LicenseTests : IDisposable
    {
        private readonly List<VendorServer> servers = new List<VendorServer>();

        public void Dispose()
        {
            servers.ForEach(x => x.Stop());
        }

        [Fact]
        public async Task Registration_WithASerialTheStandInRefuses_IsNotVerified()
        {
            var sender = ConnectProgramSender(StartServer(new VendorServerOptions()));

            var answer = await sender.RequestUntilConnectedAsync(new VerifySerialRequest { Serial = Guid.NewGuid() }, null);

            Assert.False(answer.IsSerialVerified);
        }

        private VendorServer StartServer(VendorServerOptions options)
        {
            var server = new VendorServer(options);
            servers.Add(server);
            server.Start();
            return server;
        }

        /// <summary>Points the settings at the server, registers the program's sender and exchanges keys.</summary>
        private static EncryptedMessageSender ConnectProgramSender(VendorServer server)
        {
            ServersProvider.ServerInfo.ServerIp = IPAddress.Loopback.ToString();
            ServersProvider.ServerInfo.Port = server.Port;
            ServersProvider.ServerInfo.FileRequestPort = server.FilePort ?? 0;
            new LicenseModule().Initialize();

            var sender = Workflow.Get<EncryptedMessageSender>();
            Assert.True(sender.RequestKey());
            return sender;
        }
    }
}
