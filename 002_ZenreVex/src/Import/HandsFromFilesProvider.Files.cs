using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public static partial class HandsFromFilesProvider
    {
        /// <summary>
        /// The hand-history files (HhFileFormatHelper) under the directory and its subfolders; none
        /// when it does not exist.
        /// </summary>
        public static IEnumerable<string> GetHhFiles(string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return Enumerable.Empty<string>();

            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
                .Where(HhFileFormatHelper.HasSupportedHhFileFormat)
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// The hand texts of one file. Text rooms write hands one after another with blank lines
        /// between them; an XML file (iPoker) is read as one session text.
        /// </summary>
        public static IEnumerable<string> SplitToHands(string filePath, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                yield break;

            if (filePath.EndsWith(".xml"))
            {
                yield return text;
                yield break;
            }

            var hand = new StringBuilder();
            using var reader = new StringReader(text);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    if (hand.Length > 0)
                        yield return hand.ToString();
                    hand.Clear();
                    continue;
                }
                hand.Append(line).Append("\r\n");
            }
            if (hand.Length > 0)
                yield return hand.ToString();
        }
    }
}
