using System.IO;
using System.Linq;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string dir)
        {
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Deletes the folder with all it holds, if it is there.
        /// </summary>
        public static void DeleteIfExists(string dir)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// Whether the name can be a folder name: not blank, no invalid characters, not "." or "..".
        /// </summary>
        public static bool VerifyFolderName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.Trim('.').Length > 0 &&
                   !name.Any(c => Path.GetInvalidFileNameChars().Contains(c));
        }
    }
}
