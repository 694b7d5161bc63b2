/*
 * Content control with an extra bindable Title string, which its template can show next to the
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common {

    public class TitledContentControl : ContentControl
    {
        public string Title
        {
            get => (string)this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }
        /// <summary>
        /// Null by default, with no validation or change callback.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(TitledContentControl), new PropertyMetadata(null));

	}
}
