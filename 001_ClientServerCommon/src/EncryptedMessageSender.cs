/*
 * Wraps a MessageSenderClient so that packets go out encrypted and signed after an RSA key
 * exchange has set up a session. RequestKey must succeed first: it makes a fresh local RSA key
 * pair, sends its public key in a signed request, and on a verified answer stores the server's
 * public key and session id, which Request and Post then use. Request encrypts and signs each
 * packet, verifies and decrypts the reply, and records counters and timing in the SmartInspect
 * session. The UntilConnected variants retry on failure, tell the observer when the connection is
 * lost and restored, and redo the key exchange before repeating the request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;

namespace ClientServerCommon
{
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        /// <summary>
        /// Shared default header; packets without their own header get this instance, and
        /// RequestKey writes the session id into it.
        /// </summary>
        private ClientPacketHeader header;
        private readonly MessageSenderClient client;
        private readonly Session session;
        private readonly TelemetryClient telemetryClient;

        /// <summary>
        /// Local key pair, replaced on every RequestKey call; it signs outgoing packets and
        /// decrypts answers.
        /// </summary>
        private RSACryptoServiceProvider assymetricDecryptor;
        /// <summary>
        /// Public key taken from the server's answer; it verifies answer signatures and encrypts
        /// requests.
        /// </summary>
        private RSACryptoServiceProvider assymetricEncryptor;

        private Guid sessionId;
        private byte[] symmetricCryptKey;

        public EncryptedMessageSender(MessageSenderClient client, Session session, TelemetryClient telemetryClient)
        {
            this.client = client;
            this.session = session;
            this.telemetryClient = telemetryClient;
            header = new ClientPacketHeader();
        }

        public ClientPacketHeader Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return header; }
            // Replacing the header drops the session id that RequestKey wrote into the old one,
            // until the next successful exchange.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { header = value; }
        }

        public RSACryptoServiceProvider Decryptor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return assymetricDecryptor; }
        }

        public RSACryptoServiceProvider Encryptor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return assymetricEncryptor; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task RequestKeyUntilConnectedAsync(IConnectionObserver observer)
        {
            while (true)
            {
                // On a first failure the observer hears of the loss, the inner loop retries with
                // no delay until an exchange works, and the outer loop then runs one more exchange
                // before it can break.
                var connected = await RequestKeyAsync();
                if (!connected)
                {
                    observer?.OnConnectionLost();
                    while (!await RequestKeyAsync()) ;
                    observer?.OnReconnected();
                }
                else
                {
                    break;
                }
            }
        }

        /* blocking code when connection is bad we better call this method async so
             * we call it until connection is stabilized 
             */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestKeyUntilConnected(IConnectionObserver observer)
        {
            while (true)
            {
                if (!RequestKey())
                {
                    observer?.OnConnectionLost();
                    while (!RequestKey()) ;
                    observer?.OnReconnected();
                }
                else
                {
                    break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> RequestKeyAsync()
        {
            // Runs the blocking RequestKey on the thread pool so the caller's thread is not held.
            return await Task.Factory.StartNew(RequestKey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RequestKey()
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // A new pair is made before the request is sent, so a failed exchange still
                // discards the previous key pair.
                assymetricDecryptor = new RSACryptoServiceProvider();

                var publicKeySendBytes = AssymetricCryptHelper.ExportPublicKey(assymetricDecryptor);

                var openedKeyRequest = new AssymetricOpenedKeyRequest
                {
                    Header = Header,
                    Key = publicKeySendBytes
                };
                // Signed with the new private key so the receiver can check it against the public
                // key carried in the same request.
                var signedRequest = (IRequestClientPacket<AssymetricOpenedKeyAnswer>)openedKeyRequest.Sign(assymetricDecryptor);

                var openedKeyAnswer = client.Request<AssymetricOpenedKeyAnswer>(signedRequest);
                // A null answer skips this block and falls through to the final return false.
                if (openedKeyAnswer != null)
                {
                    assymetricEncryptor = AssymetricCryptHelper.GetPublicCryptor(openedKeyAnswer.Key);
                    // The answer is verified with the very key it carries, so a failed check means
                    // the answer was altered or not signed with that key.
                    if (openedKeyAnswer.Verify(assymetricEncryptor))
                    {
                        sessionId = openedKeyAnswer.SessionId;
                        // Later packets that take the shared header now carry this session id.
                        Header.SessionId = sessionId;
                        session.WatchString("SessionId", sessionId.ToString());
                        telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, stopwatch.Elapsed, null, true);
                        return true;
                    }
                    else
                    {
                        telemetryClient?.TrackEvent("Failed to decrypt received public key");
                        telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, stopwatch.Elapsed, null, false);
                        return false;
                    }
                }

            }
            catch (IOException e)
            {
                // Both catch blocks only log; control then reaches the return false below.
                session.LogException("Can't get public key due to timeout", e);
            }
            catch (Exception e)
            {
                session.LogException("can't get public key", e);
            }

            telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, stopwatch.Elapsed, null, true);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            while (true)
            {
                TAnswer answer;
                try
                {
                    // Any exception, including the IOException that Request logs and rethrows, is
                    // treated like a missing answer.
                    answer = await RequestAsync(packet);
                }
                catch
                {
                    // ignored
                    answer = default(TAnswer);
                }
                // A null answer means no reply, an unverified reply, or a reply that decrypted to
                // null; the key exchange is redone and the whole request is sent again.
                if (answer == null)
                {
                    observer?.OnConnectionLost();
                    await RequestKeyUntilConnectedAsync(observer);
                    observer?.OnReconnected();
                    // Each lost connection adds one level of recursion before the answer comes
                    // back.
                    return await RequestUntilConnectedAsync(packet, observer);
                }

                return answer;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            TAnswer answer;
            try
            {
                answer = Request(packet);
            }
            catch
            {
                // ignored
                answer = default(TAnswer);
            }

            // Same rule as the async variant: a failure or null answer triggers a fresh key
            // exchange and a recursive retry.
            if (answer == null)
            {
                observer?.OnConnectionLost();
                RequestKeyUntilConnected(observer);
                observer?.OnReconnected();
                return RequestUntilConnected(packet, observer);
            }

            return answer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            return await Task.Factory.StartNew(() => Request(packet));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            // A packet without its own header takes the shared one, and with it the current
            // session id.
            if (packet.Header == null)
            {
                packet.Header = Header;
            }
            var stopwatch = Stopwatch.StartNew();
            try
            {
                session.IncCounter("R." + packet.GetType().Name);
                session.LogObject(Level.Verbose, "R." + packet.GetType(), packet);
                // Encrypted with the server's public key and the symmetric key, then signed with
                // the local private key; both keys must come from a successful RequestKey.
                var requestPacket = EncryptedPacket.Encrypt(packet, sessionId, assymetricEncryptor, symmetricCryptKey).Sign(assymetricDecryptor);
                var encryptedAnswer = ((EncryptedPacket)client.Request(requestPacket));
                // An answer that fails verification is handled the same as no answer.
                if (encryptedAnswer != null && encryptedAnswer.Verify(assymetricEncryptor))
                {
                    // The decrypted object is cast to TAnswer; a reply of another type throws
                    // InvalidCastException, which is not caught here.
                    var answer = (TAnswer)encryptedAnswer?.DecryptData(assymetricDecryptor, symmetricCryptKey);

                    stopwatch.Stop();
                    // Counters and timing are recorded only for non-null answers.
                    if (answer != null)
                    {
                        session.IncCounter("A." + answer.GetType().Name);
                        session.LogObject(Level.Verbose, "A." + answer.GetType().Name, answer);
                        session.WatchInt(Level.Verbose, "Request Time (ms)", (int)stopwatch.Elapsed.TotalMilliseconds);
                    }
                    return answer;
                }
                else
                {
                    // For reference types this is null, which the UntilConnected methods read as a
                    // lost connection.
                    return default(TAnswer);
                }
            }
            catch (IOException e)
            {
                session.LogException("Timeout reached in EncryptedMessageSender.Request", e);
                // Rethrown after logging; exceptions other than IOException pass out unlogged.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Post(IClientPacket packet)
        {
            if (packet.Header == null)
            {
                packet.Header = Header;
            }
            session.IncCounter("R." + packet.GetType().Name);
            session.LogObject(Level.Verbose, "R." + packet.GetType(), packet);
            // Encrypted and signed the same way as Request, but no answer is read or verified.
            var requestPacket = EncryptedPacket.Encrypt(packet, sessionId, assymetricEncryptor, symmetricCryptKey).Sign(assymetricDecryptor);
            client.Post(requestPacket);
        }
    }
}
