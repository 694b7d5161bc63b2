using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZenreVex.Config
{
    /// <summary>
    /// A settings page made from the stored fields of its settings type: a check box for each
    /// bool, a labelled text box for each number or text, each bound to the view model's property
    /// of the field's name (through the indexer of a ConfigViewModel).
    /// </summary>
    public class ConfigAutoView : StackPanel
    {
        public ConfigAutoView(Type configType, object viewModel)
        {
            DataContext = viewModel;
            bool isIndexed = viewModel is ConfigViewModel;
            foreach (var field in ConfigViewModel.GetFields(configType))
            {
                if (!isIndexed && viewModel.GetType().GetProperty(field.Name) == null)
                    continue;

                var binding = new Binding(isIndexed ? $"[{field.Name}]" : field.Name);
                // "EnableHudLogging" is shown as "Enable hud logging".
                string header = Regex.Replace(field.Name, "(?<=[a-z])(?=[A-Z])", " ");
                header = header[0] + header.Substring(1).ToLowerInvariant();
                if (field.FieldType == typeof(bool))
                {
                    var checkBox = new CheckBox { Content = header, Margin = new Thickness(0, 4, 0, 0) };
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                    Children.Add(checkBox);
                }
                else
                {
                    Children.Add(new TextBlock { Text = header, Margin = new Thickness(0, 8, 0, 0) });
                    var textBox = new TextBox { Width = 120, HorizontalAlignment = HorizontalAlignment.Left };
                    textBox.SetBinding(TextBox.TextProperty, binding);
                    Children.Add(textBox);
                }
            }
        }
    }
}
