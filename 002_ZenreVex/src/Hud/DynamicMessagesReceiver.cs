using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Receives the live hand messages of the side software on a port of this machine
    /// (ConfigHudGeneral.SideSoftwarePort, loopback only). A side software connects, writes its
    /// name (a SideSoftware) and then its messages, each a string as BinaryWriter writes it (its
    /// UTF-8 length first). Each message is numbered overall and on its table: a Party caption's
    /// hand text becomes a hand through DynamicHandHelperPartyCaption; any other message joins
    /// the messages its side software sent of the hand so far (a StartHand begins the table's
    /// next hand), which are handed on together as one DynamicMessagesSequence.
    /// </summary>
    public class DynamicMessagesReceiver : IDisposable
    {
        private readonly Action<DynamicMessagesSequence> _onMessages;
        private readonly Action<Hand, int> _onPartyHand;
        private readonly DynamicHandHelperPartyCaption _partyCaption =
            new DynamicHandHelperPartyCaption(HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker));

        private readonly object _lock = new object();

        /// <summary>
        /// The table and the messages so far of each hand, by side software and game number.
        /// </summary>
        private readonly Dictionary<(SideSoftware, long), (IntPtr TableHwnd, string Messages)> _hands =
            new Dictionary<(SideSoftware, long), (IntPtr TableHwnd, string Messages)>();

        private readonly Dictionary<IntPtr, int> _indexesOnTables = new Dictionary<IntPtr, int>();
        private int _indexOverall;
        private TcpListener _listener;

        public DynamicMessagesReceiver(Action<DynamicMessagesSequence> onMessages, Action<Hand, int> onPartyHand)
        {
            _onMessages = onMessages;
            _onPartyHand = onPartyHand;
        }

        /// <summary>
        /// A port already taken is logged: the HUD then works from the imported hands only.
        /// </summary>
        public void Start()
        {
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, ConfigHudGeneral.I.SideSoftwarePort);
                _listener.Start();
            }
            catch (SocketException ex)
            {
                LogSessions.Hud.LogException($"Can't receive the side software's messages on port {ConfigHudGeneral.I.SideSoftwarePort}", ex);
                return;
            }

            new Thread(Listen) { IsBackground = true, Name = "SideSoftware" }.Start();
        }

        public void Dispose() => _listener?.Stop();

        private void Listen()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Receive(client)) { IsBackground = true, Name = "SideSoftware client" }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                // Stopped.
            }
        }

        /// <summary>
        /// Reads one side software's messages until it closes the connection; a message that
        /// can't be read is logged and the next one read.
        /// </summary>
        private void Receive(TcpClient client)
        {
            using (client)
            using (var reader = new BinaryReader(client.GetStream(), Encoding.UTF8))
            {
                try
                {
                    var sideSoftware = (SideSoftware)Enum.Parse(typeof(SideSoftware), reader.ReadString());
                    while (true)
                    {
                        string message = reader.ReadString();
                        try
                        {
                            OnReceived(message, sideSoftware);
                        }
                        catch (Exception ex)
                        {
                            LogSessions.Hud.LogException($"in DynamicMessagesReceiver.OnReceived, {sideSoftware}: {message}", ex);
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                }
                catch (Exception ex) when (ex is IOException || ex is ArgumentException)
                {
                    LogSessions.Hud.LogException("in DynamicMessagesReceiver.Receive", ex);
                }
            }
        }

        private void OnReceived(string message, SideSoftware sideSoftware)
        {
            lock (_lock)
            {
                if (sideSoftware == SideSoftware.PartyCaption)
                {
                    Hand partyHand = _partyCaption.OnReceived(message);
                    if (partyHand == null)
                        return;
                    partyHand.DynamicMessage = Number(new DynamicMessagesSequence
                    {
                        DynamicMessage = message, GameNumber = partyHand.GameNumber, Room = Rooms.PartyPoker,
                        SideSoftware = sideSoftware, TableHwnd = partyHand.TableHwnd
                    });
                    _onPartyHand(partyHand, partyHand.DynamicMessage.IndexOverall);
                    return;
                }

                // Only a StartHand names the table; its window is in hex for the caption tools.
                string[] fields = message.Split('\x1F');
                long gameNumber = Convert.ToInt64(fields[1]);
                if (DynamicMessageParser.GetMessageType(fields[0]) == DynamicMessageTypes.StartHand)
                {
                    var tableHwnd = new IntPtr(long.Parse(fields[2], sideSoftware.IsCaption() ? NumberStyles.HexNumber : NumberStyles.Integer));
                    foreach (var previous in _hands.Where(x => x.Key.Item1 == sideSoftware && x.Value.TableHwnd == tableHwnd).Select(x => x.Key).ToList())
                        _hands.Remove(previous);
                    _hands[(sideSoftware, gameNumber)] = (tableHwnd, null);
                }

                if (!_hands.TryGetValue((sideSoftware, gameNumber), out var hand))
                    throw new InvalidDataException($"No StartHand of game #{gameNumber} was received");

                hand.Messages = hand.Messages == null ? message : hand.Messages + "\n" + message;
                _hands[(sideSoftware, gameNumber)] = hand;
                _onMessages(Number(new DynamicMessagesSequence
                {
                    DynamicMessage = hand.Messages, GameNumber = gameNumber, Room = sideSoftware.ToRoom(),
                    SideSoftware = sideSoftware, TableHwnd = hand.TableHwnd
                }));
            }
        }

        private DynamicMessagesSequence Number(DynamicMessagesSequence sequence)
        {
            _indexesOnTables.TryGetValue(sequence.TableHwnd, out int indexOnTable);
            sequence.IndexOnTable = _indexesOnTables[sequence.TableHwnd] = indexOnTable + 1;
            sequence.IndexOverall = ++_indexOverall;
            return sequence;
        }
    }
}
