namespace ZenreVex.Common
{
    /// <summary>
    /// Reads and writes one object per file.
    /// </summary>
    public interface ISaveLoadObject
    {
        /// <summary>
        /// The object in the file, or null when the file is missing or unreadable.
        /// </summary>
        T LoadObject<T>(string path) where T : class;

        void SaveObject(string path, object obj);
    }
}
