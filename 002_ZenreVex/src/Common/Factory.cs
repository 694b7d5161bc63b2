using System;
using global::Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes new entities of type T and clones of existing ones: each gets a fresh id, is added to
    /// the repository and saved, and the program is told through MultiEntityCreated or, for a
    /// clone, MultiEntityCloned (which places it next to its source).
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        private readonly Repository<T> repository;

        public Factory(Repository<T> repository)
        {
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public T CreateObject(string name)
        {
            var entity = Activator.CreateInstance<T>();
            entity.Id = NewId();
            entity.Name = name;
            repository.AddObject(entity);
            repository.SaveObject(entity);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Publish(entity);
            return entity;
        }

        /// <summary>
        /// A clone named after the original with the next free "(n)" suffix.
        /// </summary>
        public T CloneObject(T original)
        {
            return CloneObject(MultiEntityHelper.CreateCloneName<T>(original.Name), original);
        }

        /// <summary>
        /// A copy of the original under a new id and name; it is no base entity. A clone of a
        /// locked entity stays in the original's pack, so the pack's licence still applies to it.
        /// With save false it is only added to the repository.
        /// </summary>
        public T CloneObject(string newName, T original, bool save = true)
        {
            var clon = original.CloneByProto();
            clon.Id = NewId();
            clon.Name = newName;
            clon.IsBase = false;
            clon.PathDirectory = original.PathDirectory;

            repository.AddObject(clon);
            if (save)
                repository.SaveObject(clon);

            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(original, clon));
            return clon;
        }

        private int NewId()
        {
            int id;
            do
            {
                id = IdHelper.GenerateUniqueId();
            } while (repository.Contains(id));
            return id;
        }
    }
}
