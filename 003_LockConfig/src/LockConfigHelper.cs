/*
 * Builds a locked copy of the user's filters, expression stats, HUD profiles and popup profiles
 * inside a pack folder under the current working directory. LockConfig clears that folder, loads
 * proto metadata, then walks the four source directories in turn. In each pass it skips objects
 * that fail to load, base objects, locked objects and Ids already written. Each kept object is
 * stamped with the pack id and name, adjusted by the options, and written to the same relative
 * path under the pack folder. Filters and expression stats are always encrypted with the shared
 * pack key and IV and renamed by GetEncryptedFileName; HUD and popup profiles are encrypted only
 * when RemoveIfNotPurchased is set and otherwise saved normally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace LockConfig {
    public class LockConfigHelper {
        /// <summary>
        /// Returns how many objects of each type were written; an exception from any load or write
        /// stops the run partway and leaves a partly filled pack folder.
        /// </summary>
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // Pack root is the working directory plus "PackName[PackId]", e.g. working dir
            // C:\Tools, PackName "Pro", PackId "jo_set1" gives C:\Tools\Pro[jo_set1].
            var tmpDir = string.Format("{0}\\{1}[{2}]", Environment.CurrentDirectory, options.PackName, options.PackId);
            // Removing an earlier run's output first keeps stale files from a previous lock out of
            // the new pack.
            DirectoryHelper.DeleteIfExists(tmpDir);

            // Each output directory is the pack root with the type's relative directory appended
            // as-is, so the pack mirrors the source layout.
            var filterDir = string.Format("{0}{1}", tmpDir, PathsProvider.GetRelativeDir<Filter>());
            var expressionStatsDir = string.Format("{0}{1}", tmpDir, PathsProvider.GetRelativeDir<ExpressionStat>());
            var hudsDir = string.Format("{0}{1}", tmpDir, PathsProvider.GetRelativeDir<HudProfile>());
            var popupsDir = string.Format("{0}{1}", tmpDir, PathsProvider.GetRelativeDir<PopupProfile>());

            // Only the filter root is created here; every write below also creates its own parent
            // directory, which covers the other three roots and any subfolders.
            DirectoryHelper.CreateIfNotExists(filterDir);

            // Called before any of the loops below load proto files.
            ModelModule.LoadProtoMetadata();

            var filtersLocked = 0;
            // Deduplicates by Id, so when two files carry the same filter Id only the first one
            // returned by GetFiles is written and counted.
            var filterIds = new HashSet<int>();
            // Recursive search for every file with the filter extension below the filter source
            // directory.
            var fls = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), "*" + PathsProvider.GetExtension<Filter>(), SearchOption.AllDirectories);
            foreach (var i in fls)
            {
                var filter = new SaveLoadObjectProto().LoadObject<Filter>(i);
                if (filter == null || filter.IsBase )
                {
                    continue;
                }

                // Unlike the other three loops, the locked check sits here rather than in the skip
                // above, but the effect is the same: locked filters are neither written nor
                // counted.
                if (!filter.IsLocked && !filterIds.Contains(filter.Id))
                {
                    filter.PackId = options.PackId;
                    filter.PackName = options.PackName;
                    // A null limit leaves the filter's hand options untouched; only supplied
                    // limits are added.
                    if (options.MaxBb.HasValue)
                    {
                        filter.HandOptions.Add(HandOptionParameters.MaxBb, options.MaxBb.Value);
                    }
                    if (options.MaxBuyIn.HasValue)
                    {
                        filter.HandOptions.Add(HandOptionParameters.MaxBuyIn, options.MaxBuyIn.Value);
                    }
                    if (options.HideAutoDescriptions)
                    {
                        filter.IsAutoDescriptionHidden = true;
                    }
                    if (options.HideFiltersInEditor)
                    {
                        filter.IsHiddenInEditor = true;
                    }
                    var newFileName = GetEncryptedFileName<Filter>(i, filterDir);
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newFileName));
                    // The filter is serialized to proto bytes, encrypted with the pack key and IV
                    // and written to the locked-extension path, replacing any file already there.
                    File.WriteAllBytes(newFileName, ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));

                    filterIds.Add(filter.Id);
                    filtersLocked++;
                }
            }
            
            // This list serves both as the duplicate-Id check and, through Count, as the number of
            // expression stats locked.
            var expressionStatsLocked = new List<int>();
            var expressionStats = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*" + PathsProvider.GetExtension<ExpressionStat>(), SearchOption.AllDirectories);
            foreach (var e in expressionStats)
            {
                var expressionStat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(e);
                if (expressionStat == null || expressionStat.IsBase || expressionStat.IsLocked)
                {
                    continue;
                }

                if (!expressionStatsLocked.Contains(expressionStat.Id))
                {
                    expressionStat.PackId = options.PackId;
                    expressionStat.PackName = options.PackName;
                    if (options.HideExpressionStatsInEditor)
                    {
                        expressionStat.IsHiddenInEditor = true;
                    }
                    var newFileName = GetEncryptedFileName<ExpressionStat>(e, expressionStatsDir);
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newFileName));
                    File.WriteAllBytes(newFileName, ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(expressionStat), PacksProvider.Key, PacksProvider.IV));

                    expressionStatsLocked.Add(expressionStat.Id);
                }
            }

            // The HUD pass repeats the filter pattern with a set of seen Ids and a separate
            // counter.
            var hudProfiles = new HashSet<int>();
            var hudProfilesLocked = 0;
            var hudPaths = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), "*" + PathsProvider.GetExtension<HudProfile>(), SearchOption.AllDirectories);
            foreach (var hudPath in hudPaths)
            {
                var profile = new SaveLoadObjectProto().LoadObject<HudProfile>(hudPath);
                if (profile == null || profile.IsBase || profile.IsLocked)
                {
                    continue;
                }

                if (!hudProfiles.Contains(profile.Id))
                {
                    profile.PackId = options.PackId;
                    profile.PackName = options.PackName;
                    // Hiding the whole profile wins; the display-options flag is applied only when
                    // the profile itself stays visible.
                    if (options.HideHudsPopupsInEditor)
                    {
                        profile.IsHiddenInEditor = true;
                    } else if (options.HideDisplayOptionsInHudEditor)
                    {
                        // Marks every cell and every stat page item of the profile's popup so
                        // their display options are hidden.
                        profile.Popup.GetAllCells().ForEach(x=>x.IsDisplayOptionsHidden = true);
                        profile.Popup.GetAllStatPageItems().ForEach(x=>x.IsDisplayOptionsHidden = true);
                    }
                    // Mirrors the path by swapping the HUD source root for the pack's HUD
                    // directory, keeping the normal extension for now.
                    var newFileName = hudPath.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudsDir);
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newFileName));
                    // Only this branch sets the removal flag, switches to the locked extension and
                    // encrypts; otherwise the profile is saved through SaveObject under its
                    // original extension.
                    if (options.RemoveIfNotPurchased)
                    {
                        profile.ShouldBeRemovedIfNotPurchased = true;
                        newFileName = newFileName.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                        File.WriteAllBytes(newFileName, ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(profile), PacksProvider.Key, PacksProvider.IV));
                    }
                    else
                    {
                        new SaveLoadObjectProto().SaveObject(newFileName, profile);
                    }

                    hudProfiles.Add(profile.Id);
                    hudProfilesLocked++;
                }
            }

            // Popup profiles follow exactly the same rules as HUD profiles above, into their own
            // output directory.
            var popProfiles = new HashSet<int>();
            var popupProfilesLocked = 0;
            var popPaths = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), "*" + PathsProvider.GetExtension<PopupProfile>(), SearchOption.AllDirectories);
            foreach (var popupPath in popPaths)
            {
                var profile = new SaveLoadObjectProto().LoadObject<PopupProfile>(popupPath);
                if (profile == null || profile.IsBase || profile.IsLocked)
                {
                    continue;
                }

                if (!popProfiles.Contains(profile.Id))
                {
                    profile.PackId = options.PackId;
                    profile.PackName = options.PackName;
                    if (options.HideHudsPopupsInEditor)
                    {
                        profile.IsHiddenInEditor = true;
                    } else if (options.HideDisplayOptionsInHudEditor)
                    {
                        profile.Popup.GetAllCells().ForEach(x=>x.IsDisplayOptionsHidden = true);
                        profile.Popup.GetAllStatPageItems().ForEach(x=>x.IsDisplayOptionsHidden = true);
                    }
                    var newFileName = popupPath.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupsDir);
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newFileName));

                    if (options.RemoveIfNotPurchased)
                    {
                        profile.ShouldBeRemovedIfNotPurchased = true;
                        newFileName = newFileName.Replace(PathsProvider.GetExtension<PopupProfile>(), PathsProvider.GetExtensionLocked<PopupProfile>());
                        File.WriteAllBytes(newFileName, ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(profile), PacksProvider.Key, PacksProvider.IV));
                    }
                    else
                    {
                        new SaveLoadObjectProto().SaveObject(newFileName, profile);
                    }

                    popProfiles.Add(profile.Id);
                    popupProfilesLocked++;
                }
            }
            

            // Filter, HUD and popup counts come from their counters; expression stats from the
            // length of their Id list.
            return new LockConfigResult
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = expressionStatsLocked.Count,
            };
        }

        /// <summary>
        /// Maps a source path to its locked path by two plain string replacements: the type's
        /// absolute source directory becomes outputDir, and its normal extension becomes its locked
        /// extension, so a file in a subfolder keeps that subfolder under outputDir.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return initialFileName
                .Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir)
                .Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }

    }
}
