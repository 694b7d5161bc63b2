namespace Common.SmartInspectNS
{
    /// <summary>
    /// SmartInspect connection strings (SmartInspect.Connections).
    /// </summary>
    public static class ConnectionStrings
    {
        /// <summary>
        /// The connection that writes the log entries to the file.
        /// </summary>
        public static string ToFile(string path)
        {
            return $"file(filename=\"{path}\")";
        }
    }
}
