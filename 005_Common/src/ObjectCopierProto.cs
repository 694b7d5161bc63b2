using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Makes deep copies of protobuf contracts by writing and reading them back; the copy has the
    /// runtime type of the original.
    /// </summary>
    public class ObjectCopierProto
    {
        public T Clone<T>(T obj)
        {
            if (obj == null)
            {
                return obj;
            }

            return (T)RuntimeTypeModel.Default.DeepClone(obj);
        }
    }
}
