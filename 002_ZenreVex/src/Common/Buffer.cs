namespace ZenreVex.Common
{
    /// <summary>
    /// The program's own copy/paste buffer: holds the one object copied last (a stat page, page
    /// items, table cells, tree items) until the next copy replaces it.
    /// </summary>
    public static class Buffer
    {
        private static readonly object sync = new object();
        private static object data;

        public static void SetData(object value)
        {
            lock (sync)
                data = value;
        }

        /// <summary>
        /// The copied object as T, or default when the buffer is empty or holds something else.
        /// </summary>
        public static T GetData<T>()
        {
            lock (sync)
                return data is T value ? value : default(T);
        }

        public static bool HasData<T>()
        {
            lock (sync)
                return data is T;
        }
    }
}
