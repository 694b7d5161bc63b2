/*
 * Stamps each outgoing client packet header with the session id, a fingerprint, the serial key,
 * the machine name and the pack ids last collected by PacksProvider.
 */
using System;
using ClientServerCommon;
using Common;

namespace ZenreVex
{
    public static class ClientPacketHeaderHelper
    {
        /// <summary>
        /// The fingerprint provider is resolved and queried only on first use, and that value is
        /// reused for every later packet.
        /// </summary>
        private static readonly Lazy<string> FingerPrint = new Lazy<string>(Workflow.Get<IFingerPrintProvider>().GetFingerPrint);

        public static T FillHeader<T>(this T packet, Guid sessoinId) where T : IClientPacket
        {
            packet.Header.SessionId = sessoinId;
            packet.Header.FingerPrint = FingerPrint.Value;
            packet.Header.Serial = SerialKeyProvider.SerialKey;
            packet.Header.HostName = Environment.MachineName;
            packet.Header.PacksIds = PacksProvider.UsedPacksIds;
            return packet;
        }
    }
}
