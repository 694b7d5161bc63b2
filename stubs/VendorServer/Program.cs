// Stand-in for the vendor's server (licence, version and update server): written for this project.
// The command line: VendorServer --port 5300 [--file-port 5301] [--version 1.0.0.0] [--required]
//     [--update-zip path] [--host 127.0.0.1]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

namespace VendorServerStub
{
    public static class Program
    {
        private const string Usage = "usage: VendorServer --port N [--file-port N] [--version a.b.c.d] [--required] [--update-zip path] [--host address]";

        public static int Main(string[] args)
        {
            VendorServerOptions options;
            try
            {
                options = ParseArguments(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            var server = new VendorServer(options) { Log = Console.Out };
            server.Start();
            Console.WriteLine("Listening on {0}:{1}{2}", options.Host, server.Port,
                server.FilePort.HasValue ? ", files on port " + server.FilePort : "");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.Wait();
            server.Stop();
            return 0;
        }

        private static VendorServerOptions ParseArguments(string[] args)
        {
            var options = new VendorServerOptions();
            var hasPort = false;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port":
                        options.Port = ParsePort(Value(args, ref i));
                        hasPort = true;
                        break;
                    case "--file-port":
                        options.FilePort = ParsePort(Value(args, ref i));
                        break;
                    case "--version":
                        options.Version = Value(args, ref i);
                        if (options.Version.Split('.').Length != 4 || !Version.TryParse(options.Version, out _))
                        {
                            throw new ArgumentException("The version must be a.b.c.d: " + options.Version);
                        }
                        break;
                    case "--required":
                        options.IsRequired = true;
                        break;
                    case "--update-zip":
                        options.UpdateZipPath = Value(args, ref i);
                        if (!File.Exists(options.UpdateZipPath))
                        {
                            throw new ArgumentException("No such file: " + options.UpdateZipPath);
                        }
                        break;
                    case "--host":
                        options.Host = IPAddress.Parse(Value(args, ref i)).ToString();
                        break;
                    default:
                        throw new ArgumentException("Unknown argument: " + args[i]);
                }
            }
            if (!hasPort)
            {
                throw new ArgumentException("--port is required");
            }
            if (options.UpdateZipPath != null && !options.FilePort.HasValue)
            {
                throw new ArgumentException("--update-zip needs --file-port");
            }
            return options;
        }

        private static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length)
            {
                throw new ArgumentException(args[i] + " needs a value");
            }
            return args[++i];
        }

        private static int ParsePort(string text)
        {
            var port = int.Parse(text, CultureInfo.InvariantCulture);
            if (port < 0 || port > 65535)
            {
                throw new ArgumentException("Not a port: " + text);
            }
            return port;
        }
    }
}
