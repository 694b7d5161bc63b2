/*
 * Tests LockConfigHelper, which turns the entities saved under the program folder into a pack
 * folder inside the working folder. It also tests how the program reads such a pack once it is
 * copied into another program folder. The constructor points Directories.Root and the working
 * folder at a fresh temp folder and loads the proto metadata before any save or load. Dispose
 * restores both and deletes that folder together with every sibling whose name starts with it.
 * Save writes entities where PathsProvider puts them, so LockConfig and Repository find them
 * there.
 */
using System;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using LockConfig;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Tests
{
    /// <summary>
    /// Config packs: LockConfig locks the user's own filters, stats and profiles into a pack
    /// folder, and the program reads locked packs back. Each test works in its own temporary
    /// program folder (Directories.Root and the working folder), so the collection runs alone.
    /// </summary>
    [Collection(nameof(PacksTests))]
    public class PacksTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "zv_packs_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body changes these process-wide values, so
        /// Dispose can put back the originals.
        /// </summary>
        private readonly string previousRoot = Directories.Root;
        private readonly string previousDirectory = Environment.CurrentDirectory;

        public PacksTests()
        {
            Directory.CreateDirectory(root);
            Directories.Root = root;
            Environment.CurrentDirectory = root;
            ModelModule.LoadProtoMetadata();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directories.Root = previousRoot;
            // The * pattern also catches root + "_installed", the folder the read-back test
            // creates next to root.
            foreach (var dir in Directory.GetDirectories(Path.GetDirectoryName(root), Path.GetFileName(root) + "*"))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// The pack folder LockConfig writes: "&lt;working folder&gt;\&lt;name&gt;[&lt;id&gt;]".
        /// </summary>
        private string PackDir(string name, string id) => string.Format("{0}\\{1}[{2}]", root, name, id);

        private static void Save<T>(T entity) where T : MultiEntity
        {
            // The file name is the entity's Id plus T's plain extension, placed in T's absolute
            // folder under the current root.
            new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<T>(), entity.Id + PathsProvider.GetExtension<T>()), entity);
        }

        /// <summary>
        /// Two filters are saved, and filter 2 is a base filter; the lock test expects only filter
        /// 1 in the pack. Filter 1's BBLeft option checks that hand options survive the lock.
        /// </summary>
        private static void SaveUsersConfig()
        {
            var filter = new Filter { Id = 1, Name = "3bet" };
            filter.HandOptions[HandOptionParameters.BBLeft] = 0.5;
            Save(filter);
            Save(new Filter { Id = 2, Name = "Base filter", IsBase = true });
            Save(new ExpressionStat { Id = 3, Name = "Ratio" });
            Save(new HudProfile { Id = 4, Name = "Hud" });
            Save(new PopupProfile { Id = 5, Name = "Popup" });
        }

        [Fact]
        public void LockConfig_WritesTheUsersItemsIntoAPackAndEncryptsTheFilters()
        {
            SaveUsersConfig();

            // MaxBb 2 and HideFiltersInEditor should both show up inside the locked filter read
            // below.
            var result = LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "a7_p1", PackName = "Pack", MaxBb = 2, HideFiltersInEditor = true });

            Assert.Equal((1, 1, 1, 1), (result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked));
            var pack = PackDir("Pack", "a7_p1");
            var filterFile = Path.Combine(pack + PathsProvider.GetRelativeDir<Filter>(), "1" + PathsProvider.GetExtensionLocked<Filter>());
            Assert.Single(Directory.GetFiles(pack + PathsProvider.GetRelativeDir<Filter>()));
            // The locked file is not a plain proto object, so loading it the usual way gives null.
            // Only decrypting it with the packs' key and IV and then deserializing works.
            Assert.Null(new SaveLoadObjectProto().LoadObject<Filter>(filterFile));

            var filter = ProtoHelper.Deserialize<Filter>(SymmetricCryptHelper.Decrypt(File.ReadAllBytes(filterFile), PacksProvider.Key, PacksProvider.IV));
            Assert.Equal(("a7_p1", "Pack", "3bet"), (filter.PackId, filter.PackName, filter.Name));
            Assert.True(filter.IsLocked && filter.IsHiddenInEditor);
            // The pack's MaxBb is written into the filter's hand options alongside the filter's
            // own BBLeft, which keeps 0.5.
            Assert.Equal(2, filter.HandOptions[HandOptionParameters.MaxBb]);
            Assert.Equal(0.5, filter.HandOptions[HandOptionParameters.BBLeft]);
            // Without RemoveIfNotPurchased the profiles stay plain under their usual extension.
            var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(Path.Combine(pack + PathsProvider.GetRelativeDir<HudProfile>(), "4" + PathsProvider.GetExtension<HudProfile>()));
            Assert.Equal("a7_p1", hud.PackId);
            Assert.False(hud.ShouldBeRemovedIfNotPurchased);
        }

        [Fact]
        public void LockedPack_CopiedIntoTheConfigFolder_IsReadBackByTheProgram()
        {
            SaveUsersConfig();
            // RemoveIfNotPurchased is set this time, and the read-back below expects to find it on
            // the HUD profile.
            LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "a7_p2", PackName = "Locked", RemoveIfNotPurchased = true });

            // Another user installs the pack: its Config folder goes over the program's one.
            var installRoot = root + "_installed";
            // From here on the program root is the new folder, while LockConfig's output stays
            // under root.
            Directories.Root = installRoot;
            var pack = PackDir("Locked", "a7_p2");
            foreach (var file in Directory.GetFiles(pack, "*", SearchOption.AllDirectories))
            {
                // Each file keeps its path relative to the pack folder, so the pack's subfolders
                // map onto the same subfolders of the new root.
                var target = installRoot + file.Substring(pack.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            // Repositories built with no arguments read the new root, which holds only what the
            // pack brought.
            var filters = new Repository<Filter>().ListObjects;
            var huds = new Repository<HudProfile>().ListObjects;

            // Only the locked filter 3bet arrives, because the base filter never went into the
            // pack.
            Assert.Equal(new[] { "3bet" }, filters.Select(x => x.Name));
            Assert.Equal("a7_p2", filters[0].PackId);
            Assert.True(huds.Single().ShouldBeRemovedIfNotPurchased && huds.Single().IsLocked);
            // The profile is read from the same relative folder that plain HUD profiles use.
            Assert.EndsWith(PathsProvider.GetRelativeDir<HudProfile>(), huds.Single().PathDirectory);
        }

        [Fact]
        public void RemoveHighlyLockedMultiEntities_DropsEntitiesOfAnUnboughtPackMarkedForRemoval()
        {
            // This repository sits on the program's popup folder. Registering it in Workflow makes
            // the removal below act on these three objects.
            var repository = new Repository<PopupProfile>(new SaveLoadObjectProto(), PathsProvider.GetAbsoluteDir<PopupProfile>(), PathsProvider.GetExtension<PopupProfile>(), PathsProvider.BinDirectory);
            var own = new PopupProfile { Id = 1, Name = "Own" };
            var locked = new PopupProfile { Id = 2, Name = "Locked", PackId = "a7_p3" };
            var removable = new PopupProfile { Id = 3, Name = "Removable", PackId = "a7_p3", ShouldBeRemovedIfNotPurchased = true };
            new[] { own, locked, removable }.ToList().ForEach(repository.AddObject);
            Workflow.RegisterInstance(repository);

            ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

            // Own has no pack and Locked lacks the removal flag, so only Removable goes and the
            // order is kept.
            Assert.Equal(new[] { "Own", "Locked" }, repository.ListObjects.Select(x => x.Name));
        }
    }

    /// <summary>
    /// Turns off parallel runs for this collection, since its tests change Directories.Root and the
    /// process's working folder.
    /// </summary>
    [CollectionDefinition(nameof(PacksTests), DisableParallelization = true)]
    public class PacksTestsCollection
    {
    }
}
