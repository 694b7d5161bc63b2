/*
 * Builds WPF cursors in two ways. One is a hand cursor, loaded once from a .cur file in the
 * working directory and cached. The other copies an embedded resource into a memory stream, writes
 * hotspot bytes into it, and passes the stream to the Cursor constructor; GetCursorFromUri takes
 * this second path with a fixed hotspot.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class CursorHelper
    {
        private static Cursor _handCursor;

        public static Cursor HandCursor
        {
            get
            {
                // The cursor is created on first access and reused after that. Its path is fixed
                // by Environment.CurrentDirectory at that first access.
                if (_handCursor==null)
                    _handCursor = new Cursor($"{Environment.CurrentDirectory}\\Cursor1.cur");
                return _handCursor;
            }
        }
        public static Stream GetCursorFromICO(Uri uri, byte hotspotx, byte hotspoty)
        {
            var applicationStream = Application.GetResourceStream(uri).Stream;
            byte[] applicationBuffer = new byte[applicationStream.Length];

            applicationStream.Read(applicationBuffer, 0, (int)applicationStream.Length);

            MemoryStream cursorStream = new MemoryStream();

            // Every byte is copied unchanged except three: byte 2 is set to 2, and bytes 10 and 12
            // take the hotspot coordinates.
            applicationBuffer[2] = 2;
            applicationBuffer[10] = hotspotx;
            applicationBuffer[12] = hotspoty;

            cursorStream.Write(applicationBuffer, 0, (int)applicationStream.Length);
            // The stream is rewound so the Cursor constructor reads from the first byte and not
            // from the end.
            cursorStream.Position = 0;

            return cursorStream;
        }

        public static Stream GetCURFromICOAlternativeMethod(Uri uri, byte hotspotx, byte hotspoty)
        {
            var applicationStream = Application.GetResourceStream(uri).Stream;
            byte[] applicationBuffer = new byte[applicationStream.Length];

            MemoryStream cursorStream = new MemoryStream();

            cursorStream.WriteByte(0);
            cursorStream.WriteByte(0);
            cursorStream.WriteByte(2);
            cursorStream.WriteByte(0);
            cursorStream.WriteByte(1);
            cursorStream.WriteByte(0);

            applicationStream.Position = 6;
            applicationStream.Read(applicationBuffer, 0, 4);
            cursorStream.Write(applicationBuffer, 0, 4);

            cursorStream.WriteByte(hotspotx);
            cursorStream.WriteByte(0);
            cursorStream.WriteByte(hotspoty);
            cursorStream.WriteByte(0);

            applicationStream.Position += 4;
            // The output is as long as the input: 6 written bytes, 4 copied, 4 hotspot bytes, then
            // the rest. For a 1000-byte resource, source bytes 10 to 13 are skipped and the
            // remaining 986 are copied.
            int length = (int)applicationStream.Length - 14;
            applicationStream.Read(applicationBuffer, 0, length);
            cursorStream.Write(applicationBuffer, 0, length);
            cursorStream.Position = 0;

            return cursorStream;
        }

        public static Cursor GetCursorFromUri(string uriPath)
        {
            // Every cursor built here gets the same hotspot, 15,15.
            return new Cursor(GetCURFromICOAlternativeMethod(new Uri(uriPath), 15, 15));
        }
    }
}
