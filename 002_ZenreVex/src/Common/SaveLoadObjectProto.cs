using System;
using System.IO;
using ClientServerCommon;
using global::Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Keeps objects in files as protobuf. Files of a locked pack hold the protobuf encrypted
    /// with the packs' key (PacksProvider) and are read with LoadLockedObject.
    /// </summary>
    public class SaveLoadObjectProto : ISaveLoadObject
    {
        public T LoadObject<T>(string path) where T : class
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                using (var stream = File.OpenRead(path))
                    return Serializer.Deserialize<T>(stream);
            }
            catch (Exception e)
            {
                LogSessions.Config.LogException($"Can not load {typeof(T).Name} from {path}", e);
                return null;
            }
        }

        /// <summary>
        /// Reads a file written by the pack locker: the protobuf encrypted with the packs' key and
        /// IV. Null when the file is missing or does not decrypt.
        /// </summary>
        public T LoadLockedObject<T>(string path) where T : class
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                var bytes = SymmetricCryptHelper.Decrypt(File.ReadAllBytes(path), PacksProvider.Key, PacksProvider.IV);
                return ProtoHelper.Deserialize<T>(bytes);
            }
            catch (Exception e)
            {
                LogSessions.Config.LogException($"Can not load locked {typeof(T).Name} from {path}", e);
                return null;
            }
        }

        /// <summary>
        /// Writes through a temporary file, so a failed write leaves the old file whole.
        /// </summary>
        public void SaveObject(string path, object obj)
        {
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                DirectoryHelper.CreateIfNotExists(dir);

            var tmp = path + ".tmp";
            using (var stream = File.Create(tmp))
                Serializer.NonGeneric.Serialize(stream, obj);
            File.Move(tmp, path, true);
        }

        /// <summary>
        /// Writes an entity of a locked pack encrypted again, so it stays locked.
        /// </summary>
        public void SaveLockedObject<T>(string path, T obj)
        {
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                DirectoryHelper.CreateIfNotExists(dir);

            File.WriteAllBytes(path, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(obj), PacksProvider.Key, PacksProvider.IV));
        }
    }
}
