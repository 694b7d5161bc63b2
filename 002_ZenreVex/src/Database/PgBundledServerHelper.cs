using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Database
{
    /// <summary>
    /// Starts and stops the program's own PostgreSQL server on a data directory with this
    /// machine's server programs (pg_ctl, initdb): those in a "bin" folder beside the data
    /// directory, else the newest under /usr/lib/postgresql, else those on the PATH. An empty data
    /// directory is first set up with the role of ConfigDbServer's own server.
    /// </summary>
    public static class PgBundledServerHelper
    {
        private const string ServerUser = "postgres";

        /// <summary>
        /// Whether a server runs on the data directory: its postmaster.pid names a live process.
        /// </summary>
        public static bool IsServerActive(string dataDirectory, Session log)
        {
            try
            {
                string pidFile = Path.Combine(dataDirectory, "postmaster.pid");
                if (!File.Exists(pidFile))
                    return false;

                if (!int.TryParse(File.ReadLines(pidFile).FirstOrDefault()?.Trim(), out int pid))
                    return false;

                using (Process process = Process.GetProcessById(pid))
                    return !process.HasExited;
            }
            catch (ArgumentException)
            {
                // No process has that id any more: the server ended without removing its file.
                return false;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                log?.LogException("in PgBundledServerHelper.IsServerActive", e);
                return false;
            }
        }

        /// <summary>
        /// Starts the server on the data directory, listening on 127.0.0.1 at the port, and waits
        /// until it accepts connections.
        /// </summary>
        public static void StartServer(string dataDirectory, int port, Session log)
        {
            dataDirectory = Path.GetFullPath(dataDirectory);
            string binDirectory = FindBinDirectory(dataDirectory);

            if (!File.Exists(Path.Combine(dataDirectory, "PG_VERSION")))
                InitDataDirectory(binDirectory, dataDirectory, log);

            string options = $"-p {port} -c listen_addresses=127.0.0.1";
            if (!OperatingSystem.IsWindows())
                options += " -c unix_socket_directories=''";

            Run(binDirectory, "pg_ctl", log, "start", "-D", dataDirectory, "-w", "-t", "60",
                "-l", Path.Combine(dataDirectory, "server.log"), "-o", options);
        }

        /// <summary>
        /// Stops the server on the data directory, ending its sessions.
        /// </summary>
        public static void StopServer(string dataDirectory, Session log)
        {
            dataDirectory = Path.GetFullPath(dataDirectory);
            Run(FindBinDirectory(dataDirectory), "pg_ctl", log, "stop", "-D", dataDirectory, "-m", "fast", "-w");
        }

        private static void InitDataDirectory(string binDirectory, string dataDirectory, Session log)
        {
            ServerConnection sc = ConfigDbServer.I.BundledServerConnection;
            Directory.CreateDirectory(dataDirectory);
            string passwordFile = Path.GetTempFileName();
            try
            {
                File.WriteAllText(passwordFile, sc.Password);
                if (MustRunAsServerUser)
                {
                    Run(null, "chown", log, ServerUser, passwordFile);
                    Run(null, "chown", log, ServerUser + ":" + ServerUser, dataDirectory);
                }

                Run(binDirectory, "initdb", log, "-D", dataDirectory, "-U", sc.User, "--pwfile=" + passwordFile,
                    "-A", "scram-sha-256", "-E", "UTF8");
            }
            finally
            {
                File.Delete(passwordFile);
            }
        }

        /// <summary>
        /// The server programs refuse to run as root, so there they run as the postgres user.
        /// </summary>
        private static bool MustRunAsServerUser => !OperatingSystem.IsWindows() && Environment.IsPrivilegedProcess;

        private static string FindBinDirectory(string dataDirectory)
        {
            string exe = OperatingSystem.IsWindows() ? "pg_ctl.exe" : "pg_ctl";
            var candidates = new List<string>();

            string parent = Path.GetDirectoryName(dataDirectory);
            if (parent != null)
                candidates.Add(Path.Combine(parent, "bin"));

            const string debianRoot = "/usr/lib/postgresql";
            if (Directory.Exists(debianRoot))
            {
                candidates.AddRange(Directory.GetDirectories(debianRoot)
                    .OrderByDescending(x => int.TryParse(Path.GetFileName(x), out int version) ? version : 0)
                    .Select(x => Path.Combine(x, "bin")));
            }

            candidates.AddRange((Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Where(x => x.Length > 0));

            string found = candidates.FirstOrDefault(x => File.Exists(Path.Combine(x, exe)));
            if (found == null)
                throw new FileNotFoundException("PostgreSQL server programs (" + exe + ") not found", exe);
            return found;
        }

        /// <summary>
        /// Runs a program to its end; a failure throws with what it wrote.
        /// </summary>
        private static void Run(string binDirectory, string program, Session log, params string[] arguments)
        {
            string path = binDirectory == null ? program : Path.Combine(binDirectory, program);
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            if (binDirectory != null && MustRunAsServerUser)
            {
                startInfo.FileName = "runuser";
                // A folder the postgres user may enter: the caller's may be closed to it.
                startInfo.WorkingDirectory = "/";
                foreach (string argument in new[] { "-u", ServerUser, "--", path })
                    startInfo.ArgumentList.Add(argument);
            }
            else
            {
                startInfo.FileName = path;
            }
            foreach (string argument in arguments)
                startInfo.ArgumentList.Add(argument);

            using (Process process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                string text = output + error.Result;
                log?.LogString(program + " " + string.Join(" ", arguments), text);

                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{program} {arguments.FirstOrDefault()} failed ({process.ExitCode}): {text}");
            }
        }
    }
}
