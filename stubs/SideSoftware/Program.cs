// Stand-in for the side software that runs beside a poker client and sends the program live hand
// messages (the hand helpers and table caption tools of ZenreVex.Hud.SideSoftware): written for
// this project. It sends the records of a file, in the formats ZenreVex.Hud.DynamicMessageParser
// reads, to the program's receiver (ZenreVex.Hud.DynamicMessagesReceiver) and ends.
// The command line: SideSoftware --file records.txt [--software StarsHelper] [--port 5310] [--host 127.0.0.1]
//
// It connects, writes the side software's name and then each record, every one a string as
// BinaryWriter writes it (UTF-8, its length first). A record is a line of the file: StartHand,
// Action or Deal fields split by 0x1F, seats by 0x1E, a seat's data by 0x1D (the characters
// themselves or written \x1F, \x1E, \x1D). For PartyCaption a record is a hand's text (HANDLE=...,
// SITOUT=..., the hand history) up to an empty line, sent with CRLF line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SideSoftwareStub
{
    public static class Program
    {
        private const string Usage = "usage: SideSoftware --file records.txt [--software StarsHelper] [--port 5310] [--host 127.0.0.1]";

        public static int Main(string[] args)
        {
            string file = null, software = "StarsHelper", host = "127.0.0.1";
            int port = 5310;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string value = i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                    switch (args[i - 1])
                    {
                        case "--file": file = value; break;
                        case "--software": software = value; break;
                        case "--port": port = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "--host": host = value; break;
                        default: throw new ArgumentException("Unknown argument: " + args[i - 1]);
                    }
                }
                if (file == null)
                    throw new ArgumentException("--file is required");

                List<string> records = ReadRecords(File.ReadAllText(file), software);
                Send(host, port, software, records);
                Console.WriteLine("Sent {0} records of {1} to {2}:{3}", records.Count, software, host, port);
                return 0;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IOException || e is SocketException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
        }

        /// <summary>
        /// The records of a file's text: its lines, or for PartyCaption its blocks of lines.
        /// </summary>
        public static List<string> ReadRecords(string text, string software)
        {
            text = text.Replace("\r\n", "\n").Replace("\\x1F", "\x1F").Replace("\\x1E", "\x1E").Replace("\\x1D", "\x1D");
            IEnumerable<string> records = software == "PartyCaption"
                ? text.Split("\n\n").Select(x => x.Trim('\n').Replace("\n", "\r\n") + "\r\n")
                : text.Split('\n');
            return records.Where(x => x.Trim().Length > 0).ToList();
        }

        public static void Send(string host, int port, string software, IEnumerable<string> records)
        {
            using (var client = new TcpClient(host, port))
            using (var writer = new BinaryWriter(client.GetStream(), Encoding.UTF8))
            {
                writer.Write(software);
                foreach (string record in records)
                    writer.Write(record);
            }
        }
    }
}
