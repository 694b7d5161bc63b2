/*
 * Content control that adds a bindable string Title alongside its content; presenting the title is
 * left to its template.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TitledCard : ContentControl
    {
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        /// <summary>
        /// Title defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title",
                typeof(string), typeof(TitledCard),
                new PropertyMetadata(null));
    }
}
