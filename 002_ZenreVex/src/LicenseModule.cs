using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex
{
    /// <summary>
    /// Registers the session with the vendor's server at the address in the settings. The key
    /// exchange and the requests start later (Loader.LoadAsync, registration).
    /// </summary>
    public class LicenseModule
    {
        public void Initialize()
        {
            var serverInfo = ServersProvider.ServerInfo;
            // No telemetry client: the sender tracks its requests only when given one.
            var sender = Workflow.RegisterInstance(new EncryptedMessageSender(new MessageSenderClient(serverInfo.ServerIp, serverInfo.Port), LogSessions.Main, null));
            Workflow.RegisterInstance<IEncryptedMessageSender>(sender);
        }
    }
}
