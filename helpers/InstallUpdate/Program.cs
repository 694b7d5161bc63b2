using System;
using System.IO;
using Common;

namespace InstallUpdate
{
    /// <summary>
    /// Started by the program once a required update is downloaded (UpdateHelper), as it shuts down: waits for
    /// the program to end, installs the update and starts the program again.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            RestartApp.Program.WaitForProgramToEnd();
            Install(Environment.CurrentDirectory, AppContext.BaseDirectory);
            RestartApp.Program.StartProgram();
        }

        /// <summary>
        /// When the working folder holds the updaterequested marker (written once update.zip is complete), unpacks
        /// update.zip over the program's folder and removes both.
        /// </summary>
        public static void Install(string workingFolder, string programFolder)
        {
            string marker = Path.Combine(workingFolder, "updaterequested");
            string update = Path.Combine(workingFolder, "update.zip");
            if (!File.Exists(marker))
                return;
            ZipHelper.Extract(update, programFolder);
            File.Delete(update);
            File.Delete(marker);
        }
    }
}
