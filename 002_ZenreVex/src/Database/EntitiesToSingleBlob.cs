using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Entities of one type kept by id in memory and stored together as one blob (a row of
    /// entities_blobs named after the type). They are read on first use or by LoadAsync;
    /// ClearAndSave writes the changes and frees the memory until the next use.
    /// </summary>
    public class EntitiesToSingleBlob<T> where T : class, IHasId
    {
        private readonly object syncLock = new object();
        private Dictionary<int, T> entities;
        private bool isChanged;
        private Task loadingTask;

        /// <summary>
        /// The name of the blob's row.
        /// </summary>
        protected virtual string BlobName => typeof(T).Name;

        public bool IsLoading
        {
            get
            {
                Task task = loadingTask;
                return task != null && !task.IsCompleted;
            }
        }

        /// <summary>
        /// Starts reading the stored entities in the background.
        /// </summary>
        public Task LoadAsync()
        {
            Task task = Task.Run(() =>
            {
                lock (syncLock)
                    EnsureLoaded();
            });
            loadingTask = task;
            return task;
        }

        public Task WaitUntilLoadedAsync()
        {
            return loadingTask ?? Task.CompletedTask;
        }

        /// <summary>
        /// The entity with the id, or null.
        /// </summary>
        public T Get(int id)
        {
            lock (syncLock)
            {
                EnsureLoaded();
                return entities.GetValue(id);
            }
        }

        public void AddOrUpdate(T entity)
        {
            lock (syncLock)
            {
                EnsureLoaded();
                entities[entity.Id] = entity;
                isChanged = true;
            }
        }

        /// <summary>
        /// Writes the entities if any changed since they were read or written.
        /// </summary>
        public void Save()
        {
            lock (syncLock)
            {
                if (entities == null || !isChanged)
                    return;

                byte[] data = ProtoHelper.SerializeToBytes(new List<T>(entities.Values));
                "INSERT INTO entities_blobs (name, data) VALUES (@name, @data) ON CONFLICT (name) DO UPDATE SET data = EXCLUDED.data"
                    .ExecuteNonQuery(new NpgsqlParameter("name", BlobName), new NpgsqlParameter("data", data));
                isChanged = false;
            }
        }

        /// <summary>
        /// Saves the changes and drops the entities from memory; they are read again when needed.
        /// </summary>
        public void ClearAndSave()
        {
            lock (syncLock)
            {
                Save();
                entities = null;
            }
        }

        private void EnsureLoaded()
        {
            if (entities != null)
                return;

            var loaded = new Dictionary<int, T>();
            var data = (byte[])"SELECT data FROM entities_blobs WHERE name = @name".ExecuteScalar(new NpgsqlParameter("name", BlobName));
            if (data != null)
            {
                foreach (T entity in ProtoHelper.Deserialize<List<T>>(data))
                    loaded[entity.Id] = entity;
            }
            entities = loaded;
            isChanged = false;
        }
    }
}
