using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public partial class DisplayOptions
    {
        /// <summary>
        /// Writes every option of this object that differs from the defaults onto target; options
        /// left at their defaults keep target's values. Lists and ranges are copied, not shared.
        /// </summary>
        public void CopyNonDefaultValuesTo(DisplayOptions target)
        {
            foreach (var field in typeof(DisplayOptions).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (IsDefaultField(field))
                    continue;

                var value = field.GetValue(this);
                switch (value)
                {
                    case Range range:
                        value = range.Clone();
                        break;
                    case IList list when value.GetType().IsGenericType:
                        value = System.Activator.CreateInstance(value.GetType(), list);
                        break;
                }
                field.SetValue(target, value);
            }
        }
    }
}
