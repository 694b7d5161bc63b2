/*
 * Attached properties that keep an int Value and a TextBox's text in step both ways. Setting
 * Enable to true on a TextBox writes the current Value into the text and hooks TextChanged, so
 * each parseable edit is written back to Value. An outside change to Value overwrites the text.
 * The static useInner flag stops a write made by the handler from being echoed back into the text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class IntTextBoxBehavior
    {
        public static readonly DependencyProperty EnableProperty = DependencyProperty
            .RegisterAttached("Enable", typeof(bool), typeof(IntTextBoxBehavior),
                new PropertyMetadata(false, OnEnableValueChanged));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(int), typeof(IntTextBoxBehavior), new PropertyMetadata(0,
                OnValueChanged));

        /// <summary>
        /// Shared by every TextBox using this behavior. It is true only while the TextChanged
        /// handler calls SetValue, so OnValueChanged leaves the typed text alone. Without it,
        /// typing "007" would store 7 and replace the text with "7".
        /// </summary>
        private static bool useInner;

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        public static int GetValue(DependencyObject obj)
        {
            return (int) obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, int value)
        {
            obj.SetValue(ValueProperty, value);
        }

        private static void OnEnableValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
	            // Enable must be set on a TextBox, since the object is cast without a check.
	            TextBox tb = (TextBox)d;
	            tb.Text = GetValue(tb).ToString(CultureInfo.InvariantCulture);
                tb.TextChanged += (s, e1) =>
	            {
		            int res;
		            // Text that does not parse, such as "" or "12a", leaves Value at the last
		            // number parsed.
		            if (!int.TryParse(tb.Text, out res))
		            {
			            return;
		            }

		            useInner = true;
		            SetValue(tb, res);
		            useInner = false;
	            };
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
	        // Only changes coming from outside the handler reach the text, written in invariant
	        // culture, so -12 shows as "-12".
	        if (!useInner)
	        {
		        ((TextBox) d).Text = ((int) e.NewValue).ToString(CultureInfo.InvariantCulture);				
	        }
        }
    }
}
