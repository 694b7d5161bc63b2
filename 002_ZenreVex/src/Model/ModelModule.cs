using System.Linq;
using ProtoBuf.Meta;
using ZenreVex.Common;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    /// <summary>
    /// Loads the user's entities (filters, stats, profiles, templates ...) from the Config
    /// folders, locked packs included, and registers a repository and a factory per type.
    /// </summary>
    public class ModelModule
    {
        private static readonly object Sync = new object();
        private static bool isProtoMetadataLoaded;

        public void Initialize()
        {
            LoadProtoMetadata();

            Register<Filter>();
            Register<FilterGroup>();
            Register<ExpressionStat>();
            Register<HudProfile>();
            Register<PopupProfile>();
            Register<PlayerTypeProfile>();
            Register<Badge>();
            Register<PlayerAlias>();
            Register<RangeReport>();
            Register<TemplatedFont>();
            Register<TemplatedBorder>();
            Register<TemplatedBackground>();
            Register<Template<FontOptions>>();
            Register<Template<BorderOptions>>();
            Register<Template<CellBackground>>();
        }

        /// <summary>
        /// Builds the protobuf model of the whole entity hierarchy once, before the first entity is
        /// read or written; later calls do nothing.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (Sync)
            {
                if (isProtoMetadataLoaded)
                    return;

                var model = RuntimeTypeModel.Default;
                model.Add(typeof(ProtoObject), true);
                foreach (var type in new[] { typeof(StatsTableCell), typeof(DisplayOptions), typeof(Templatable<FontOptions>), typeof(Templatable<BorderOptions>), typeof(Templatable<CellBackground>) })
                    model.Add(type, true);
                model.CompileInPlace();

                isProtoMetadataLoaded = true;
            }
        }

        /// <summary>
        /// Drops from the repository of T every entity that its pack marks for removal while the
        /// pack is not bought. Their files stay, so they come back once the pack is bought.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            if (repository == null)
                return;

            foreach (var entity in repository.ListObjects.Where(x => x.IsLocked && x.ShouldBeRemovedIfNotPurchased && !LicenseProvider.IsPackPurchased(x.PackId)))
                repository.RemoveObject(entity);
        }

        private static void Register<T>() where T : MultiEntity
        {
            var repository = Workflow.RegisterInstance(new Repository<T>());
            Workflow.RegisterInstance(new Factory<T>(repository));
            Workflow.RegisterInstance(new TreesSyncManager<T>());
        }
    }
}
