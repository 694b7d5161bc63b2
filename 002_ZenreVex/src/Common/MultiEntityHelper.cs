using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Names for new and cloned entities that no entity of the type has yet.
    /// </summary>
    public static class MultiEntityHelper
    {
        /// <summary>
        /// "New Filter", or "New Filter (2)", "(3)" ... when taken.
        /// </summary>
        public static string CreateNewUniqueName<T>() where T : MultiEntity
        {
            return CreateUniqueName<T>("New " + typeof(T).Name);
        }

        /// <summary>
        /// The name with the first free "(n)" suffix, counting from 2.
        /// </summary>
        public static string CreateCloneName<T>(string name) where T : MultiEntity
        {
            return CreateUniqueName<T>(name, 2);
        }

        /// <summary>
        /// The entity's name with the first free "(n)" suffix, counting from 2.
        /// </summary>
        public static string CreateCloneName<T>(this T entity) where T : MultiEntity
        {
            return CreateCloneName<T>(entity.Name);
        }

        private static string CreateUniqueName<T>(string baseName, int first = 1) where T : MultiEntity
        {
            var names = MultyEntityExtensions.GetEntities<T>().Select(x => x.Name).ToList();
            var name = first <= 1 ? baseName : $"{baseName} ({first})";
            for (var i = first <= 1 ? 2 : first + 1; names.Contains(name); i++)
                name = $"{baseName} ({i})";
            return name;
        }
    }
}
