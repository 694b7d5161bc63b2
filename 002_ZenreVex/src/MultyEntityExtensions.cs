using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// Entities looked up by id in the program's repositories, and their files.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// The entity of type T with the id, or null when there is none (or no repository of T).
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>()?.GetById(id);
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntity<Filter>();
        }

        /// <summary>
        /// The filters of the ids, null for an id without a filter.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids)
        {
            return (ids ?? Enumerable.Empty<int>()).Select(x => x.GetFilter());
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id != 0 && id.GetEntity<T>() != null;
        }

        /// <summary>
        /// Every entity of type T, empty when there is no repository of T.
        /// </summary>
        public static List<T> GetEntities<T>() where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>();
        }

        /// <summary>
        /// The entities with the given ids, in their order; ids that name no entity are skipped.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return (ids ?? Enumerable.Empty<int>()).Select(id => id.GetEntity<T>()).Where(x => x != null);
        }

        /// <summary>
        /// The entity's file name: its id and the extension of its type, the locked one when the
        /// entity is kept encrypted (PathsProvider.IsStoredLocked).
        /// </summary>
        public static string GetFileName(this MultiEntity entity)
        {
            var type = entity.GetType();
            return entity.Id + (PathsProvider.IsStoredLocked(entity) ? PathsProvider.GetExtensionLocked(type) : PathsProvider.GetExtension(type));
        }

        /// <summary>
        /// Saves the entity through the repository of its type, or straight to its file when the
        /// program has none; returns the entity.
        /// </summary>
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            if (repository != null)
            {
                repository.SaveObject(entity);
                return entity;
            }

            new Repository<T>(new SaveLoadObjectProto(), PathsProvider.GetAbsoluteDir(entity.GetType()), PathsProvider.GetExtension(entity.GetType()), PathsProvider.BinDirectory)
                .SaveObject(entity);
            return entity;
        }

        /// <summary>
        /// The filter's number in the compact statistics data (ConfigFilterShortIds).
        /// </summary>
        public static ushort GetFilterShortId(this int filterId)
        {
            return ConfigFilterShortIds.I.Get(filterId);
        }
    }
}
