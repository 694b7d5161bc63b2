using System;
using System.Globalization;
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
        /// The value as an int, e.g. a database column read as object; throws when it is null or
        /// not a number.
        /// </summary>
        public static int ToInt(this object obj)
        {
            return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs the action on the object and returns the object, so it can be changed inside an
        /// expression.
        /// </summary>
        public static T Do<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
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
