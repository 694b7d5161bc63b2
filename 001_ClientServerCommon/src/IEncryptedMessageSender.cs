using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ClientServerCommon
{
    /// <summary>The encrypted session with the server (implemented by EncryptedMessageSender).</summary>
    public interface IEncryptedMessageSender
    {
        ClientPacketHeader Header { get; set; }

        /// <summary>The client's own RSA key; it decrypts what the server encrypted for this client.</summary>
        RSACryptoServiceProvider Decryptor { get; }

        Task RequestKeyUntilConnectedAsync(IConnectionObserver observer);

        TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet);

        Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet);

        Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer);

        void Post(IClientPacket packet);
    }
}
