using System;
using System.Collections.Generic;
using System.IO;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    /// <summary>
    /// Where each kind of entity is kept: a folder under the program's Config folder and a file
    /// extension, plus a second extension for entities of a locked pack (encrypted). The relative
    /// folder starts with a separator, e.g. "\Config\Filters", so a pack folder can mirror it.
    /// </summary>
    public static class PathsProvider
    {
        private static readonly char Sep = Path.DirectorySeparatorChar;

        private static readonly Dictionary<Type, Tuple<string, string>> Folders = new Dictionary<Type, Tuple<string, string>>
        {
            { typeof(Filter), Tuple.Create("Filters", ".flt") },
            { typeof(FilterGroup), Tuple.Create("FilterGroups", ".fgr") },
            { typeof(ExpressionStat), Tuple.Create("ExpressionStats", ".exs") },
            { typeof(HudProfile), Tuple.Create("HudProfiles", ".hud") },
            { typeof(PopupProfile), Tuple.Create("PopupProfiles", ".pop") },
            { typeof(PlayerTypeProfile), Tuple.Create("PlayerTypeProfiles", ".ptp") },
            { typeof(StatPage), Tuple.Create("StatPages", ".spg") },
            { typeof(Badge), Tuple.Create("Badges", ".bdg") },
            { typeof(PlayerAlias), Tuple.Create("PlayerAliases", ".pal") },
            { typeof(RangeReport), Tuple.Create("RangeReports", ".rrp") },
            { typeof(TemplatedFont), Tuple.Create(Path.Combine("Templates", "Fonts"), ".tfn") },
            { typeof(TemplatedBorder), Tuple.Create(Path.Combine("Templates", "Borders"), ".tbr") },
            { typeof(TemplatedBackground), Tuple.Create(Path.Combine("Templates", "Backgrounds"), ".tbg") },
            { typeof(Template<FontOptions>), Tuple.Create(Path.Combine("Templates", "FontTemplates"), ".fnt") },
            { typeof(Template<BorderOptions>), Tuple.Create(Path.Combine("Templates", "BorderTemplates"), ".brd") },
            { typeof(Template<CellBackground>), Tuple.Create(Path.Combine("Templates", "BackgroundTemplates"), ".bkg") },
        };

        /// <summary>
        /// The program's Config folder.
        /// </summary>
        public static string ConfigDir => Directories.Root + Sep + "Config";

        /// <summary>
        /// Deleted entities are moved here instead of being erased.
        /// </summary>
        public static string BinDirectory => ConfigDir + Sep + "Bin";

        /// <summary>
        /// Hands the user marked, one folder per room.
        /// </summary>
        public static string MarkedHandsDir => ConfigDir + Sep + "MarkedHands";

        public static string GetRelativeDir<T>() where T : MultiEntity => GetRelativeDir(typeof(T));

        public static string GetAbsoluteDir<T>() where T : MultiEntity => GetAbsoluteDir(typeof(T));

        public static string GetExtension<T>() where T : MultiEntity => GetExtension(typeof(T));

        public static string GetExtensionLocked<T>() where T : MultiEntity => GetExtensionLocked(typeof(T));

        public static string GetRelativeDir(Type type)
        {
            return Sep + "Config" + Sep + GetEntry(type).Item1;
        }

        public static string GetAbsoluteDir(Type type)
        {
            return Directories.Root + GetRelativeDir(type);
        }

        public static string GetExtension(Type type)
        {
            return GetEntry(type).Item2;
        }

        /// <summary>
        /// ".l" plus the plain extension without its dot, e.g. ".lflt", so a search for one
        /// extension never finds the other.
        /// </summary>
        public static string GetExtensionLocked(Type type)
        {
            return ".l" + GetExtension(type).Substring(1);
        }

        /// <summary>
        /// Whether the entity is kept encrypted under the locked extension. As the pack locker
        /// writes them: filters and expression stats of a pack always, HUD and popup profiles of a
        /// pack only when they are to be removed unless the pack is bought.
        /// </summary>
        public static bool IsStoredLocked(MultiEntity entity)
        {
            return entity.IsLocked && (entity is Filter || entity is ExpressionStat || entity.ShouldBeRemovedIfNotPurchased);
        }

        private static Tuple<string, string> GetEntry(Type type)
        {
            if (Folders.TryGetValue(type, out var entry))
                return entry;
            throw new ArgumentException($"No folder is set for {type.Name}", nameof(type));
        }
    }
}
