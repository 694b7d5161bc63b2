using System;
using System.Diagnostics;
using System.IO;

namespace RestartApp
{
    /// <summary>
    /// Started by the program after a registration, as it shuts down: waits for the program to end and starts
    /// it again. The other helpers do the same around their own step.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            WaitForProgramToEnd();
            StartProgram();
        }

        /// <summary>
        /// Returns once no process of the program runs (at once when none does).
        /// </summary>
        public static void WaitForProgramToEnd()
        {
            foreach (Process process in Process.GetProcessesByName("ZenreVex"))
                process.WaitForExit();
        }

        /// <summary>
        /// Starts the program from this helper's folder, which is the program's, in the working folder the
        /// program gave the helper.
        /// </summary>
        public static void StartProgram()
        {
            Process.Start(Path.Combine(AppContext.BaseDirectory, "ZenreVex.exe"));
        }
    }
}
