using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Blocks framed by their length as a 4-byte little-endian int: the framing of the update file
    /// request and its answer on the file port.
    /// </summary>
    public static class StreamExtensions
    {
        public static void WriteWithLengthPrefix(this Stream stream, byte[] data)
        {
            var prefix = new byte[sizeof(int)];
            WriteInt32LittleEndian(prefix, data.Length);
            stream.Write(prefix, 0, prefix.Length);
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads the 4-byte length prefix; EndOfStreamException when the stream ends inside it.
        /// </summary>
        public static int ReadLengthPrefix(this Stream stream)
        {
            var prefix = new byte[sizeof(int)];
            var read = 0;
            while (read < prefix.Length)
            {
                var n = stream.Read(prefix, read, prefix.Length - read);
                if (n == 0)
                    throw new EndOfStreamException("The stream ended inside a length prefix");
                read += n;
            }
            return prefix[0] | prefix[1] << 8 | prefix[2] << 16 | prefix[3] << 24;
        }

        private static void WriteInt32LittleEndian(byte[] buffer, int value)
        {
            buffer[0] = (byte)value;
            buffer[1] = (byte)(value >> 8);
            buffer[2] = (byte)(value >> 16);
            buffer[3] = (byte)(value >> 24);
        }
    }
}
