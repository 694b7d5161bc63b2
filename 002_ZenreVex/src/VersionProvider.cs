/*
 * Holds the running executable's product version and the newest version received through
 * VersionInfo, and compares them. Setting VersionInfo stores the newest version string and its
 * four parsed numbers, and IsHigherOrEqual checks those numbers against a given version.
 */
using System.Diagnostics;
using System.IO;
using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex
{
    public static class VersionProvider
    {
        public static string CurrentVersion
        {
            // The path is built from the current working directory, so it is not necessarily the
            // application's folder. The file is read again on every access.
            get { return FileVersionInfo.GetVersionInfo(Directory.GetCurrentDirectory() + @"\ZenreVex.exe").ProductVersion; }
        }

        public static string NewestVersion = null;
        public static int FirstVersionNumber = 0;
        public static int SecondVersionNumber = 0;
        public static int ThirdVersionNumber = 0;
        public static int FourthVersionNumber = 0;
        public static CalsaLiaVersionInfo Version;

        public static bool IsUpToDate
        {
            // Counts as up to date until VersionInfo is set. The check is plain string equality,
            // so "1.2.0" and "1.2" differ.
            get { return NewestVersion == null || CurrentVersion == NewestVersion; }
        }

        public static VersionInfo VersionInfo
        {
            set
            {
                NewestVersion = value.CurrentVersion;
                Version = CalsaLiaVersionInfo.Parse(value.CurrentVersion);

                FirstVersionNumber = Version.FirstVersionNumber;
                SecondVersionNumber = Version.SecondVersionNumber;
                ThirdVersionNumber = Version.ThirdVersionNumber;
                FourthVersionNumber = Version.FourthVersionNumber;
            }
        }

        public static bool IsHigherOrEqual(int first, int second, int third, int forth)
        {
            if (FirstVersionNumber != first)
            {
                return FirstVersionNumber > first;
            }

            if (SecondVersionNumber != second)
            {
                return SecondVersionNumber > second;
            }

            if (ThirdVersionNumber != third)
            {
                return ThirdVersionNumber > third;
            }

            return FourthVersionNumber >= forth;
        }

        public static string GetUserFriendlyVersion(string version)
        {
            if (!version.EndsWith(".0"))
            {
                return version;
            }

            return version.Substring(0, version.Length - 2);
        }
    }
}
