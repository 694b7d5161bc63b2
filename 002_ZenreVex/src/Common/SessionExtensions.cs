/*
 * Writes an object's marked members to a SmartInspect session as one line of the form "title:
 * TypeName { A = 1, B = x }". LogObjectByAttrtibutes gathers public instance fields and readable
 * properties, then keeps those that carry the requested attribute. Describe turns each value into
 * text, so a getter that fails shows its exception name instead of aborting the entry.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    public static class SessionExtensions
    {
        /// <summary>
        /// Logs, as one entry, the public fields and properties of the object that carry the given
        /// attribute (e.g. InitialAttribute) and not LogIgnore. A member with a Converter attribute
        /// is written through that converter (an IConverter&lt;object, string&gt;).
        /// </summary>
        public static void LogObjectByAttrtibutes(this Session session, string title, object obj, Type attributeType)
        {
            if (obj == null)
            {
                session.LogMessage(title + ": null");
                return;
            }

            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            var type = obj.GetType();
            // Fields come before properties, each in the order reflection returns them. Indexers
            // are left out because GetValue without index arguments would throw for them.
            var members = type.GetFields(flags).Cast<MemberInfo>()
                .Concat(type.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                .Where(m => m.IsDefined(attributeType, true) && !m.IsDefined(typeof(LogIgnoreAttribute), true))
                .Select(m => m.Name + " = " + Describe(m, obj));
            session.LogMessage(title + ": " + type.Name + " { " + string.Join(", ", members) + " }");
        }

        private static string Describe(MemberInfo member, object obj)
        {
            try
            {
                object value = member is FieldInfo field ? field.GetValue(obj) : ((PropertyInfo)member).GetValue(obj);
                var converterType = member.GetCustomAttribute<ConverterAttribute>(true)?.ConverterType;
                // A converter type without a public parameterless constructor throws here and
                // lands in the catch. A converter that is not an IConverter<object, string> is
                // ignored, and the value is printed plainly.
                if (converterType != null && Activator.CreateInstance(converterType) is global::Common.IConverter<object, string> converter)
                    return converter.Convert(value);
                // Invariant culture keeps 1.5 as "1.5" whatever the machine's culture is.
                return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // A throwing property getter shows as "<TargetInvocationException>", since
                // reflection wraps the getter's exception.
                return "<" + ex.GetType().Name + ">";
            }
        }
    }
}
