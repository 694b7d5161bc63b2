/*
 * Config and Images are derived from Root on every read, and Root starts as the process's current
 * directory.
 */
using Common.SmartInspectNS;
using System;

namespace ZenreVex.Config
{
    public class Directories
    {
        public static string Root;
        public static string Config => Root + @"\Config";
        public static string Images => Config + @"\Images";

        static Directories()
        {
            Root = Environment.CurrentDirectory;
        }
    }
}
