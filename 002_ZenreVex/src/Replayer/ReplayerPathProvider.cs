/*
 * Holds the path pieces the replayer joins by plain string concatenation: ThemesDir, then a
 * profile's RootDir, then one of these backslash-led suffixes. ChipFileName has no leading
 * backslash, so callers add the separator themselves.
 */
using ZenreVex.Config;

namespace ZenreVex.Replayer
{
    public class ReplayerPathProvider
    {
        public static string ThemesDir = Directories.Config + "\\Replayer\\Themes";
        public static string BackgroundRelativePath = "\\Background.png";
        public static string TableRelativePath = "\\Table.png";
        public static string TableForegroundRelativePath = "\\TableForeground.png";
        public static string PlayerSeatRelativePath = "\\Seat.png";
        public static string BorderRelativePath = "\\border.png";
        public static string ChipsRelativeDir = "\\chips";
        public static string ReplayerProfileRelativePath = "\\ReplayerProfile.cg";
        public static string ChipFileName = "d.png";
    }
}
