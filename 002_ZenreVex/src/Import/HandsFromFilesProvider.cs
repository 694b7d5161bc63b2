using System.Collections.Generic;
using System.IO;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Reads hands kept one per file (as the marked hands are).
    /// </summary>
    public static partial class HandsFromFilesProvider
    {
        /// <summary>
        /// Every file under the directory, read as one hand history; a file that does not parse
        /// gives null.
        /// </summary>
        public static IEnumerable<Hand> GetHandsFromDirectory(string directory)
        {
            if (!Directory.Exists(directory))
                yield break;

            foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                yield return Hand.FromHandHistory(File.ReadAllText(file));
        }
    }
}
