using ProtoBuf;

namespace Common
{
    public static class ObjectExtentions
    {
        /// <summary>
        /// The object cast to T; throws InvalidCastException when it is not one.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// A deep copy made by a protobuf round trip, so only the protobuf members are copied.
        /// </summary>
        public static T CloneByProto<T>(this T obj)
        {
            return obj == null ? obj : Serializer.DeepClone(obj);
        }
    }
}
