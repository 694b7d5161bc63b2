using System.IO;

namespace Common
{
    public static class FileHelper
    {
        /// <summary>
        /// Creates an empty file, and its folder, unless the file is there.
        /// </summary>
        public static void CreateIfNotExists(string path)
        {
            if (File.Exists(path))
                return;
            DirectoryHelper.CreateIfNotExists(GetDirFromPath(path));
            File.Create(path).Dispose();
        }

        public static void RemoveIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        public static string GetDirFromPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static string GetJustFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// The path a file of the same name has in another folder.
        /// </summary>
        public static string GetFilePathInAnotherDir(string path, string dir)
        {
            return Path.Combine(dir, GetJustFileName(path));
        }
    }
}
