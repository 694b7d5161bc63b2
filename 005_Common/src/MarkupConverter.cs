using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common
{
    /// <summary>
    /// Base of one-way value converters that can be written inline in XAML as a markup extension
    /// ({local:SomeConverter}) instead of being declared as a resource first. The markup extension
    /// hands out the converter instance itself.
    /// </summary>
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// The converters are one-way; a two-way binding through one fails here.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " converts one way only.");
        }
    }
}
