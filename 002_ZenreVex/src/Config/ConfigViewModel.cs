using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The view model of a settings page made from the settings object's own fields: each stored
    /// field (bool, int, double or string) is one value, read and written through the indexer by
    /// the field's name, e.g. a binding to "[EnableHudScaling]".
    /// </summary>
    public class ConfigViewModel : ViewModelBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Type configType;
        private readonly object model;

        public ConfigViewModel(object model)
        {
            this.model = model;
            configType = model.GetType();
            SetModel(model);
        }

        /// <summary>
        /// The stored fields of a settings type that a page edits, in declaration order.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFields(Type configType)
        {
            return configType.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.IsDefined(typeof(ProtoMemberAttribute), false))
                .Where(x => x.FieldType == typeof(bool) || x.FieldType == typeof(int) || x.FieldType == typeof(double) || x.FieldType == typeof(string));
        }

        public object this[string fieldName]
        {
            get { return values[fieldName]; }
            set
            {
                values[fieldName] = value;
                RaisePropertyChanged("Item[]");
            }
        }

        public void SetModel(object source)
        {
            foreach (var field in GetFields(configType))
                this[field.Name] = field.GetValue(source);
        }

        /// <summary>
        /// Writes every value into the given object (a text typed into a number's box is read back
        /// as that number; one that is no number leaves the field as it was) and returns it.
        /// </summary>
        public object GetModel(object target)
        {
            foreach (var field in GetFields(configType))
            {
                try
                {
                    field.SetValue(target, Convert.ChangeType(values[field.Name], field.FieldType, CultureInfo.InvariantCulture));
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                }
            }
            return target;
        }

        public override object GetModelBase()
        {
            return GetModel(model);
        }
    }
}
