using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// A block framed by its length as a 4-byte little-endian int (as BitConverter writes it on
    /// x86/x64), the framing of the update file request and its answer.
    /// </summary>
    public static class StreamExtensions
    {
        public static void WriteWithLengthPrefix(this Stream stream, byte[] data)
        {
            stream.Write(BitConverter.GetBytes(data.Length), 0, sizeof(int));
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads the 4-byte length prefix; throws EndOfStreamException when the stream ends first.
        /// </summary>
        public static int ReadLengthPrefix(this Stream stream)
        {
            var buffer = new byte[sizeof(int)];
            var read = 0;

            while (read < buffer.Length)
            {
                var n = stream.Read(buffer, read, buffer.Length - read);

                if (n == 0)
                    throw new EndOfStreamException("The stream ended inside a length prefix.");

                read += n;
            }

            return BitConverter.ToInt32(buffer, 0);
        }
    }
}
