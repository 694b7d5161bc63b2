using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// Kinds of database the program can open: the three trackers it imports from and the two
    /// versions of its own database. A set of them is a combination of flags.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        None = 0,
        HM1 = 1,
        HM2 = 2,
        PT4 = 4,
        TELVAREL2 = 8,
        TELVAREL3 = 16
    }
}
