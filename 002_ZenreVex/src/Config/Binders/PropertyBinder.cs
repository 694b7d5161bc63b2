using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZenreVex.Config.Binders
{
    /// <summary>
    /// Makes the control that edits one property of a settings view model, bound two-way to it:
    /// a check box for a flag, a text box for anything else.
    /// </summary>
    public static class PropertyBinder
    {
        public static FrameworkElement Bind(PropertyInfo property, object viewModel)
        {
            var binding = new Binding(property.Name) { Source = viewModel, Mode = BindingMode.TwoWay };

            if (property.PropertyType == typeof(bool))
            {
                var checkBox = new CheckBox { Content = property.Name, Margin = new Thickness(0, 4, 0, 4) };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                return checkBox;
            }

            var panel = new DockPanel { Margin = new Thickness(0, 4, 0, 4) };
            panel.Children.Add(new TextBlock { Text = property.Name, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            var textBox = new TextBox { MinWidth = 80 };
            binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            textBox.SetBinding(TextBox.TextProperty, binding);
            panel.Children.Add(textBox);
            return panel;
        }
    }
}
