using System.IO;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Writes and reads one packet: protobuf-net's length-prefixed message (Base128 prefix) whose
    /// field number is the type id from TypeIdHelper. Used on the socket and inside EncryptedPacket.
    /// </summary>
    public static class PacketSerializer
    {
        public static void Write(Stream stream, object packet)
        {
            Serializer.NonGeneric.SerializeWithLengthPrefix(stream, packet, PrefixStyle.Base128, TypeIdHelper.GetTypeId(packet));
        }

        public static byte[] ToBytes(object packet)
        {
            using (var stream = new MemoryStream())
            {
                Write(stream, packet);
                return stream.ToArray();
            }
        }

        /// <summary>The next packet, or null when the stream ends before one starts.</summary>
        public static object Read(Stream stream)
        {
            Serializer.NonGeneric.TryDeserializeWithLengthPrefix(stream, PrefixStyle.Base128, TypeIdHelper.GetTypeById, out var packet);
            return packet;
        }

        public static object FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes, false))
            {
                return Read(stream) ?? throw new InvalidDataException("No packet in the data");
            }
        }
    }
}
