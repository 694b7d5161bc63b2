/*
 * Content control pairing an option's content with a bindable Title string for its template to
 * display.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common {
    public class TitledOption : ContentControl
    {
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        /// <summary>
        /// Title starts as null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(TitledOption), new PropertyMetadata(null));

	}
}
