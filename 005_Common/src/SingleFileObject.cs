using System;
using System.IO;
using Common.CompositeEvents;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// A settings object kept in one protobuf file, named after its type, in the Config folder.
    /// </summary>
    public abstract class SingleFileObject<T> where T : SingleFileObject<T>
    {
        public static string Directory = Path.Combine(Environment.CurrentDirectory, "Config");

        public static string FilePath => Path.Combine(Directory, typeof(T).Name + ".proto");

        /// <summary>
        /// The settings from the file, or this object when there is no file yet.
        /// </summary>
        public T Load()
        {
            if (!File.Exists(FilePath))
                return (T)this;
            using (var stream = File.OpenRead(FilePath))
                return Serializer.Deserialize<T>(stream);
        }

        /// <summary>
        /// Writes the file and tells subscribers that the settings changed.
        /// </summary>
        public void Save()
        {
            DirectoryHelper.CreateIfNotExists(Directory);
            using (var stream = File.Create(FilePath))
                Serializer.Serialize(stream, (T)this);
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }
}
