/*
 * Converts protobuf contracts to and from byte arrays through a MemoryStream.
 * SerializeWithLengthPrefix frames one message so that a reader can tell where it ends and, by its
 * field number, which type it holds.
 */
using System.IO;
using ProtoBuf;

namespace Common
{
    public static class ProtoHelper
    {
        public static byte[] SerializeToBytes<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                // ToArray returns only the bytes written, not the spare capacity of the stream's
                // buffer.
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                return Serializer.Deserialize<T>(stream);
        }

        /// <summary>
        /// The object with a base-128 length prefix and the field number that tells its type.
        /// </summary>
        public static byte[] SerializeWithLengthPrefix(object obj, int fieldNumber)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.SerializeWithLengthPrefix(stream, obj, PrefixStyle.Base128, fieldNumber);
                return stream.ToArray();
            }
        }
    }
}
