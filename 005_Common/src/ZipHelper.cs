using Ionic.Zip;

namespace Common
{
    public class ZipHelper
    {
        public static void Extract(string file, string destinationDirectory)
        {
            // The ZipFile is disposed on return, which closes the file. Existing files in the
            // destination are overwritten without prompting.
            using var zip = ZipFile.Read(file);
            DirectoryHelper.CreateIfNotExists(destinationDirectory);
            zip.ExtractAll(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
        }
    }
}
