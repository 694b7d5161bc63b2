namespace ZenreVex.Properties
{
    /// <summary>
    /// Shared texts of the program (the class a Common.resx generates), with the entries the
    /// database dialog uses.
    /// </summary>
    public static class Common
    {
        public static string AlreadyExists => "already exists";

        public static string Database => "Database";
    }
}
