using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using global::Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The entities of one type and the files they are kept in: one file per entity under
    /// Directory (subfolders allowed), named by GetFileName; a file found under another name takes
    /// that name when its entity is saved. Entities of a locked pack are kept encrypted under the
    /// locked extension (PathsProvider.IsStoredLocked) and stay so when saved. Deleted entities'
    /// files go to the bin folder.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly ISaveLoadObject saver;
        private readonly List<T> objects = new List<T>();
        private readonly Dictionary<int, string> loadedPaths = new Dictionary<int, string>();
        private readonly object sync = new object();

        public string Directory { get; }
        public string Extension { get; }
        public string BinDirectory { get; }

        /// <summary>
        /// The repository of the type's own folder, loaded from its files.
        /// </summary>
        public Repository()
            : this(new SaveLoadObjectProto(), PathsProvider.GetAbsoluteDir<T>(), PathsProvider.GetExtension<T>(), PathsProvider.BinDirectory)
        {
            LoadObjects();
        }

        /// <summary>
        /// An empty repository over the given folder; entities are added with AddObject or read
        /// with LoadObjects.
        /// </summary>
        public Repository(ISaveLoadObject saver, string directory, string extension, string binDirectory)
        {
            this.saver = saver;
            Directory = directory;
            Extension = extension;
            BinDirectory = binDirectory;
        }

        /// <summary>
        /// A copy of the entities, so the repository can change while the caller goes through it.
        /// </summary>
        public List<T> ListObjects
        {
            get
            {
                lock (sync)
                    return objects.ToList();
            }
        }

        /// <summary>
        /// Reads every file of the folder and its subfolders, plain and locked. A file that does
        /// not load, or repeats an id already read, is skipped.
        /// </summary>
        public Repository<T> LoadObjects()
        {
            if (!System.IO.Directory.Exists(Directory))
                return this;

            var locked = Extension == PathsProvider.GetExtension<T>() ? PathsProvider.GetExtensionLocked<T>() : null;
            var proto = saver as SaveLoadObjectProto ?? new SaveLoadObjectProto();

            var files = System.IO.Directory.GetFiles(Directory, "*" + Extension, SearchOption.AllDirectories)
                              .Select(x => new { Path = x, Entity = saver.LoadObject<T>(x) });
            if (locked != null)
                files = files.Concat(System.IO.Directory.GetFiles(Directory, "*" + locked, SearchOption.AllDirectories)
                                           .Select(x => new { Path = x, Entity = proto.LoadLockedObject<T>(x) }));

            foreach (var file in files)
            {
                if (file.Entity == null)
                    continue;
                file.Entity.PathDirectory = Path.GetDirectoryName(file.Path);
                lock (sync)
                {
                    if (objects.Any(x => x.Id == file.Entity.Id))
                    {
                        LogSessions.Config.LogWarning($"{typeof(T).Name} {file.Entity.Id} in {file.Path} repeats an id and is skipped");
                        continue;
                    }
                    objects.Add(file.Entity);
                    loadedPaths[file.Entity.Id] = file.Path;
                }
            }
            return this;
        }

        public void AddObject(T obj)
        {
            lock (sync)
                objects.Add(obj);
        }

        public T GetById(int id)
        {
            lock (sync)
                return objects.FirstOrDefault(x => x.Id == id);
        }

        public bool Contains(int id)
        {
            return GetById(id) != null;
        }

        public bool Contains(T obj)
        {
            lock (sync)
                return objects.Contains(obj);
        }

        /// <summary>
        /// The file the entity is kept in: its own folder, or the repository's one.
        /// </summary>
        public string GetFilePath(T obj)
        {
            return Path.Combine(obj.PathDirectory ?? Directory, obj.GetFileName());
        }

        /// <summary>
        /// Writes the entity to its file (encrypted when it belongs to a locked pack) and tells
        /// the program it was saved.
        /// </summary>
        public void SaveObject(T obj)
        {
            var path = GetFilePath(obj);
            if (PathsProvider.IsStoredLocked(obj))
                (saver as SaveLoadObjectProto ?? new SaveLoadObjectProto()).SaveLockedObject(path, obj);
            else
                saver.SaveObject(path, obj);
            if (obj.PathDirectory == null)
                obj.PathDirectory = Path.GetDirectoryName(path);

            lock (sync)
            {
                if (loadedPaths.TryGetValue(obj.Id, out var previous) && previous != path && File.Exists(previous))
                    File.Delete(previous);
                loadedPaths[obj.Id] = path;
            }

            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(obj);
        }

        /// <summary>
        /// Drops the entity from the repository; its file stays.
        /// </summary>
        public bool RemoveObject(T obj)
        {
            lock (sync)
                return objects.Remove(obj);
        }

        /// <summary>
        /// Drops the entity and moves its file to the bin folder.
        /// </summary>
        public void RemoveAndDeleteObject(T obj)
        {
            RemoveObject(obj);

            string path;
            lock (sync)
            {
                if (!loadedPaths.TryGetValue(obj.Id, out path))
                    path = GetFilePath(obj);
                loadedPaths.Remove(obj.Id);
            }
            if (File.Exists(path))
            {
                DirectoryHelper.CreateIfNotExists(BinDirectory);
                var binPath = Path.Combine(BinDirectory, $"{DateTime.Now:yyyyMMddHHmmss}_{Path.GetFileName(path)}");
                File.Move(path, binPath, true);
            }

            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(obj);
        }

        /// <summary>
        /// Puts the content of source under target's id, name and file, and deletes source; whoever
        /// refers to target's id gets source's content.
        /// </summary>
        public void Overwrite(T source, T target)
        {
            var copy = source.CloneByProto();
            copy.Id = target.Id;
            copy.Name = target.Name;
            copy.PathDirectory = target.PathDirectory;

            lock (sync)
            {
                var index = objects.IndexOf(target);
                if (index >= 0)
                    objects[index] = copy;
                else
                    objects.Add(copy);
            }

            SaveObject(copy);
            RemoveAndDeleteObject(source);
        }
    }
}
