/*
 * Generic form of the viewed list: OnSelectedItemChanged removes an existing entry for the entity,
 * then appends it.
 */
namespace ZenreVex.FilterEditor
{
    using System.Collections.Generic;

    using global::Common;

    public class ViewedMultiEntitiesProvider<T>
    {
        public List<T> ViewedEntities;

        private void OnSelectedItemChanged(T obj)
        {
            this.ViewedEntities.RemoveIfExists(obj);
            this.ViewedEntities.Add(obj);
        }
    }
}
